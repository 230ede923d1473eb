/*
 * Gives each component type T one shared instance: Instance finds one in the scene, inactive ones
 * included, or builds a new GameObject for it, and Init runs once per object, whether it is
 * reached through Instance or Awake.
 */
using UnityEngine;

/// <summary>
/// 单例组件: Instance 返回场景中活着的那个（没有就新建一个），Init 在使用前只执行一次
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;
    private bool isInit;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>(true);
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                instance.InitOnce();
            }
            return instance;
        }
    }

    private void InitOnce()
    {
        if (!isInit)
        {
            isInit = true;
            Init();
        }
    }

    protected virtual void Awake()
    {
        // Any later Awake replaces the stored instance with its own object.
        instance = (T)this;
        InitOnce();
    }

    protected virtual void OnDestroy()
    {
        UnInit();
    }

    protected virtual void Init()
    {
    }

    protected virtual void UnInit()
    {
    }
}
