/*
 * Sends prefab instantiation and instance destruction through optional static delegates, and falls
 * back to Unity's Object.Instantiate and Object.Destroy when none is assigned. Because the fields
 * are static, one assignment changes the behaviour for every caller.
 */
using UnityEngine;

namespace PathologicalGames
{

	public static	class InstanceHandler
	{
		/// <summary>
		/// If several handlers are combined into this multicast delegate, InstantiatePrefab returns
		/// the last handler's result.
		/// </summary>
		public static InstanceHandler.InstantiateDelegate InstantiateDelegates;
		public static InstanceHandler.DestroyDelegate DestroyDelegates;
		public delegate void DestroyDelegate( GameObject instance );
		public delegate GameObject InstantiateDelegate( GameObject prefab, Vector3 pos, Quaternion rot );
	
	
		internal static GameObject InstantiatePrefab( GameObject prefab, Vector3 pos, Quaternion rot )
		{
			return (InstantiateDelegates == null ? Object.Instantiate( prefab, pos, rot ) as GameObject : InstanceHandler.InstantiateDelegates( prefab, pos, rot ));
		}

		internal static void DestroyInstance( GameObject instance )
		{
			if( DestroyDelegates == null )
				Object.Destroy( instance );
			else
				InstanceHandler.DestroyDelegates( instance );
		}
	}
}	// End Namespace
