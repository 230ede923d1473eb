/// <summary>
/// Singleton base class: the first read of Instance makes the one T and calls its Init.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Stored before Init runs, so Init may itself read Instance (StackBall_DataManager does).
                instance = new T();
                instance.Init();
            }
            return instance;
        }
    }

    protected abstract void Init();

    protected abstract void UnInit();
}
