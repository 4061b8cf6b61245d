/// <summary>
/// C#单例基类
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonInstance<T> : SingletonBase where T : SingletonBase, new()
{
    private static T instance;
    private static object lockObj = new object();

    /// <summary>
    /// Creates T on first call using a lock with a second null check, so concurrent first callers
    /// create it once, then runs OnInstance inside that lock.
    /// </summary>
    public static T GetInstance()
    {
        if (instance == null)
        {
            lock (lockObj)
            {
                if (instance == null)
                {
                    instance = new T();
                    instance.OnInstance();
                }
            }
        }
        return instance;
    }

    /// <summary>
    /// Property form of GetInstance.
    /// </summary>
    public static T Instance => GetInstance();

}

public abstract class SingletonBase
{
    /// <summary>
    /// Hook for one-time setup, called by GetInstance right after construction; the base does
    /// nothing.
    /// </summary>
    public virtual void OnInstance()
    {

    }
}
