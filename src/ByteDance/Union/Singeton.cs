/*
 * Generic lazily created singleton. The first read of Instance builds a T with its parameterless
 * constructor under a lock. A second null check inside the lock keeps two threads that both saw
 * null from each creating an instance.
 */
namespace ByteDance.Union
{
    public class Singeton<T> where T : class, new()
    {
        private static readonly object locker = new object();
        private static T instance;
        
        public static T Instance {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
