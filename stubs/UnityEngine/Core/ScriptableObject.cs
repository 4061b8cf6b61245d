// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object; loaded from a .asset JSON file by Resources.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        /// <summary>
        /// A new instance (private constructors allowed); Awake and OnEnable run if declared.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is abstract or not a ScriptableObject.");
                return null;
            }
            ScriptableObject instance;
            try
            {
                instance = (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
                return null;
            }
            Lifecycle.Call(instance, Lifecycle.FindMethodByName(type, "Awake"), null);
            Lifecycle.Call(instance, Lifecycle.FindMethodByName(type, "OnEnable"), null);
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal void DestroyInternal()
        {
            if (m_Destroyed)
            {
                return;
            }
            Lifecycle.Call(this, Lifecycle.FindMethodByName(GetType(), "OnDisable"), null);
            Lifecycle.Call(this, Lifecycle.FindMethodByName(GetType(), "OnDestroy"), null);
            m_Destroyed = true;
        }
    }
}
