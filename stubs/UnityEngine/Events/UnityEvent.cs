// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine): runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time are not serialized: a cloned object starts with none, as in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal List<Delegate> m_Listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        internal List<Delegate> Listeners
        {
            get
            {
                if (m_Listeners == null)
                {
                    m_Listeners = new List<Delegate>();
                }
                return m_Listeners;
            }
        }

        internal void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                Listeners.Add(call);
            }
        }

        internal void RemoveDelegate(Delegate call)
        {
            List<Delegate> listeners = Listeners;
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (Equals(listeners[i], call))
                {
                    listeners.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A snapshot, so listeners may add or remove listeners while being called.
        /// </summary>
        internal Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        /// <summary>
        /// Only listeners added at run time are called. Unity's Invoke also calls the persistent
        /// listeners set in the Inspector, which this stub does not store.
        /// </summary>
        public void Invoke()
        {
            foreach (Delegate listener in Snapshot())
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Snapshot())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}
