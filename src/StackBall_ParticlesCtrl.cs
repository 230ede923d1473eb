/*
 * On enable, colors a pooled stain mesh with the skin's WaterStain color and sets a hideTime timer
 * that returns it to the "Particles" pool. The timer is kept so StackBall_FloorCol can clear it
 * before recycling it early.
 */
using PathologicalGames;
using Timers;
using UnityEngine;

public class StackBall_ParticlesCtrl : MonoBehaviour
{
    public float hideTime;
    public Timer timer;
    private Color nowColor;

    private void OnEnable()
    {
        ColorUtility.TryParseHtmlString("#" + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(Singleton<StackBall_DataManager>.Instance.data.skinID).WaterStain, out nowColor);
        transform.GetComponent<MeshRenderer>().material.color = nowColor;
        timer = MonoSingleton<TimersManager>.Instance.SetTimer(this, hideTime, delegate
        {
            InitialParticles();
        });
    }
    private void Update()
    {
        // Alpha falls 0.2 per second, e.g. from 1 to 0.5 after 2.5 s, and the copy is written back
        // each frame.
        nowColor.a -= 0.2f * Time.deltaTime;
        transform.GetComponent<MeshRenderer>().material.color = nowColor;
    }
    public void InitialParticles()
    {
        this.transform.SetParent(GameObject.Find("ParticlesPool").transform);
        SpawnPool particlePool = PoolManager.Pools["Particles"];
        if (particlePool.IsSpawned(this.transform))
        {
            particlePool.Despawn(this.transform);
        }
    }
}
