/*
 * Snapshots each piece's tag, color, world position and rotation in Awake and writes them back in
 * InitFloor before returning the slice to the "Floors" pool. Initial clears isUsed and, when the
 * player is alive, delays the restore 0.3 s so pieces shattered by DestroyFloors can fly first.
 * GroundControl.RecyclingFloors restores at once.
 */
using DG.Tweening;
using Timers;
using UnityEngine;
using UnityEngine.Events;

public class StackBall_FloorCol : MonoBehaviour
{
    private PathologicalGames.SpawnPool FloorPool;
    public Vector3[] pos;
    public Color[] colors;
    public string[] tags;
    public Quaternion[] quaternion;
    public bool isUsed=false;
    private void Awake()
    {
        // The world transforms are captured when the pooled prefab first wakes, and InitFloor puts
        // the slice back at the origin before writing them.
        pos = new Vector3[transform.childCount];
        quaternion = new Quaternion[transform.childCount];
        colors = new Color[transform.childCount];
        tags = new string[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            tags[i] = transform.GetChild(i).tag;
            colors[i] = transform.GetChild(i).GetComponent<MeshRenderer>().material.color;
            pos[i] = transform.GetChild(i).transform.position;
            quaternion[i] = transform.GetChild(i).transform.rotation;
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }

    public void Initial(bool isPlaiyerAlive)
    {
        FloorPool = PathologicalGames.PoolManager.Pools["Floors"];
        isUsed = false;
        if (isPlaiyerAlive)
        {
            MonoSingleton<TimersManager>.Instance.SetTimer(this, 0.3f, delegate
            {
                InitFloor();
            });
        }
        else
        {
            InitFloor();
        }
        
    }

    private void InitFloor()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.localScale = Vector3.one;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Removes the Rigidbody DestroyFloors added; Destroy takes effect at the end of the
            // frame.
            Destroy(transform.GetChild(i).GetComponent<Rigidbody>());
            transform.GetChild(i).tag = tags[i];
            transform.GetChild(i).GetComponent<MeshRenderer>().material.color = colors[i];
            transform.GetChild(i).transform.position = pos[i];
            transform.GetChild(i).transform.rotation = quaternion[i];
            transform.GetChild(i).GetComponent<MeshCollider>().isTrigger = false;
            // Stains parented to a piece are handed back one by one; InitialParticles reparents
            // each to ParticlesPool, which lowers childCount, and its hide timer is cleared first
            // so it cannot fire after reuse.
            while (transform.GetChild(i).childCount > 0)
            {
                MonoSingleton<TimersManager>.Instance.ClearTimer(transform.GetChild(i).GetChild(0).GetComponent<StackBall_ParticlesCtrl>().timer.Delegate());
                transform.GetChild(i).GetChild(0).GetComponent<StackBall_ParticlesCtrl>().InitialParticles();
            }
        }
        // Only despawns if the pool still counts the slice as spawned.
        if (FloorPool.IsSpawned(transform))
        {
            FloorPool.Despawn(transform);
        }
    }
}
