// Stand-in for PoolManager's SpawnPoolsDict (PathologicalGames): the pools by name, behind PoolManager.Pools.
using System.Collections.Generic;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>The live pool registered under poolName; throws KeyNotFoundException if there is none.</summary>
        public SpawnPool this[string poolName]
        {
            get
            {
                if (pools.TryGetValue(poolName, out SpawnPool pool) && pool) return pool;
                throw new KeyNotFoundException("PoolManager.Pools: no SpawnPool named '" + poolName + "'.");
            }
        }

        // A pool registers on Awake; a pool of the same name (e.g. from a reloaded scene) is replaced.
        internal void Register(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        // Only removes the entry if it is still this pool (a newer one may have replaced it).
        internal void Unregister(SpawnPool pool)
        {
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out SpawnPool current) && ReferenceEquals(current, pool))
                pools.Remove(pool.poolName);
        }
    }
}
