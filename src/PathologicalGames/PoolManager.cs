using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Provides access to the shared collection of SpawnPools.
    /// </summary>
	public static class PoolManager
	{
        /// <summary>
        /// A dictonary of SpawnPool objects that hold all object pools for your projects.
        /// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

} // end namespace PathologicalGames
