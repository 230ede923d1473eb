/*
 * Singleton subclass whose Init and UnInit overrides are empty and which declares no other
 * members.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 资源管理器
/// </summary>
public class ResourseManager : Singleton<ResourseManager>
{
    protected override void Init()
    {

    }

    protected override void UnInit()
    {

    }
}
