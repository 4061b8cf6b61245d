// Stand-in for UnityEngine.Object (Unity engine): identity, destroyed-means-null comparison, Destroy/Instantiate/Find.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID;

        internal int m_InstanceID;
        internal bool m_Destroyed;
        private string m_Name = "";

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal()
        {
            return m_Name;
        }

        internal virtual void SetNameInternal(string value)
        {
            m_Name = value;
        }

        /// <summary>
        /// A destroyed object, or a component that was never added to a GameObject, is "null".
        /// </summary>
        internal virtual bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        internal Object MemberwiseCloneInternal()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceID;
            copy.m_Destroyed = false;
            return copy;
        }

        public override string ToString()
        {
            if (!IsAlive)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if ((object)otherObject == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !lhs.IsAlive;
            }
            if (lhsNull)
            {
                return !rhs.IsAlive;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        // ---- destruction ----

        /// <summary>
        /// Deferred: the object goes at the end of the current frame (after LateUpdate).
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity's Destroy also takes an optional delay in seconds. This stub has only the form
            // without a delay, and it always passes 0.
            Lifecycle.ScheduleDestroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            UnityEngine.SceneManagement.SceneManager.MarkDontDestroyOnLoad(target);
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original)
        {
            return Instantiation.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiation.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Instantiation.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        // ---- finding ----

        /// <summary>
        /// The first component of that type on an active GameObject of a loaded scene (assets excluded).
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Lifecycle.FindObjects(type, true))
            {
                return found;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }
}
