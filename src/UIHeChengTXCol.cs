using DG.Tweening;
using Timers;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
public class UIHeChengTXCol : MonoBehaviour
{
    void OnEnable()
    {

        Invoke("ReBack", 1f);
    }
    void ReBack()
    {
        PoolManager.Pools["UITX"].Despawn(transform);
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
