// Stand-in for PoolManager's SpawnPool (PathologicalGames): a named pool of reusable prefab instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// A pool set up as a scene would: poolName (empty means the GameObject's name without "Pool")
    /// and the prefabs it spawns, found by their names. It registers itself in PoolManager.Pools on
    /// Awake, replacing a pool of the same name. Instances are kept as children of the pool's
    /// transform; Despawn only deactivates them, and Spawn reuses a despawned one before making a new
    /// one through InstanceHandler.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>The prefabs this pool spawns; Spawn(name) picks the one with that name.</summary>
        public List<Transform> prefabs = new List<Transform>();

        private readonly List<Transform> spawned = new List<Transform>();
        private readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        private readonly Dictionary<Transform, string> prefabNameOf = new Dictionary<Transform, string>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
            PoolManager.Pools.Register(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Unregister(this);
            var all = new List<Transform>(spawned);
            foreach (List<Transform> list in despawned.Values) all.AddRange(list);
            spawned.Clear();
            despawned.Clear();
            prefabNameOf.Clear();
            foreach (Transform inst in all)
            {
                if (inst) InstanceHandler.DestroyInstance(inst.gameObject);
            }
        }

        /// <summary>
        /// Spawns an instance of the prefab named prefabName at the world origin with no rotation, active
        /// and parented under this pool (a RectTransform keeps its local values).
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            Transform prefab = null;
            foreach (Transform p in prefabs)
            {
                if (p && p.name == prefabName)
                {
                    prefab = p;
                    break;
                }
            }
            if (prefab == null)
                throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");

            Transform inst = null;
            if (despawned.TryGetValue(prefabName, out List<Transform> free))
            {
                free.RemoveAll(t => !t);
                if (free.Count > 0)
                {
                    inst = free[0];
                    free.RemoveAt(0);
                    inst.position = Vector3.zero;
                    inst.rotation = Quaternion.identity;
                    inst.gameObject.SetActive(true);
                }
            }
            if (inst == null)
            {
                inst = InstanceHandler.InstantiatePrefab(prefab.gameObject, Vector3.zero, Quaternion.identity).transform;
                prefabNameOf[inst] = prefabName;
            }
            if (inst.parent != transform) inst.SetParent(transform, !(inst is RectTransform));
            if (!inst.gameObject.activeSelf) inst.gameObject.SetActive(true);
            spawned.Add(inst);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and keeps it for reuse. It stays where it is in the hierarchy.</summary>
        public void Despawn(Transform instance)
        {
            spawned.RemoveAll(t => !t);
            if (!instance || !spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance ? instance.name : "null") +
                                 " is not a spawned instance of this pool; nothing despawned.");
                return;
            }
            string prefabName = prefabNameOf[instance];
            if (!despawned.TryGetValue(prefabName, out List<Transform> free))
            {
                free = new List<Transform>();
                despawned[prefabName] = free;
            }
            free.Add(instance);
            instance.gameObject.SetActive(false);
        }

        /// <summary>True while the instance was spawned by this pool and not despawned (nor destroyed).</summary>
        public bool IsSpawned(Transform instance)
        {
            spawned.RemoveAll(t => !t);
            return instance && spawned.Contains(instance);
        }
    }
}
