/*
 * Gives each MonoBehaviour type T one lazily found or created instance, renamed to [TypeName] and
 * kept across scene loads. Once an instance is destroyed other than through DestorySingleton,
 * Instance returns null for the rest of the run.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance = null;

    private static object lockObj = new object();
    /// <summary>
    /// True only between DestorySingleton calling Destroy and the resulting OnDestroy, so that
    /// deliberate teardown is not read as quitting.
    /// </summary>
    private static bool ClearMode = false;
    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (applicationIsQuitting)
                    {
                        return null;
                    }
                    
                    if (instance == null)
                    {
                        // An existing T in the loaded scenes is adopted before a new GameObject is
                        // created.
                        instance = FindObjectOfType(typeof(T)) as T;

                        if (instance == null)
                        {
                            var temp = new GameObject();
                            instance = temp.AddComponent<T>();
                            temp.name = string.Format("[{0}]", typeof(T).ToString());
                            DontDestroyOnLoad(temp);
                        }
                        else
                        {
                            instance.gameObject.name = string.Format("[{0}]", typeof(T).ToString());
                            DontDestroyOnLoad(instance.gameObject);
                        }
                    }
                }
            }
            return instance;

        }
    }

    public void OnDestroy()
    {
        if (!ClearMode)
            applicationIsQuitting = true;
        ClearMode = false;
    }

    public static void DestorySingleton ()
    {
        lock (lockObj)
        {
            if (instance != null)
            {
                ClearMode = true;
                Destroy (instance.gameObject);
                // Cleared at once even though Unity destroys the object at frame end, so the next
                // Instance call can build a fresh one.
                instance = null;
            }
        }
    }
}
