// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, layer, tag; plain, no renderer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal int m_Layer;
        internal string m_Tag = "Untagged";
        /// <summary>
        /// The scene holding this object; null for an asset (a prefab loaded from Resources).
        /// </summary>
        internal SceneData m_Scene;
        internal bool m_BeingDestroyed;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, SceneManager.SceneForNewObjects, false);
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            if (components != null)
            {
                foreach (Type type in components)
                {
                    if (type == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            Init(name, SceneManager.SceneForNewObjects, rect);
            if (components != null)
            {
                foreach (Type type in components)
                {
                    if (type != null && !typeof(Transform).IsAssignableFrom(type))
                    {
                        AddComponent(type);
                    }
                }
            }
        }

        /// <summary>
        /// Engine-side creation: scene null makes an asset that never gets Awake.
        /// </summary>
        internal GameObject(string name, SceneData scene, bool rect)
        {
            Init(name, scene, rect);
        }

        private void Init(string objectName, SceneData scene, bool rect)
        {
            name = objectName;
            m_Scene = scene;
            Transform transformComponent = rect ? RectTransform.CreateRectInternal() : Transform.CreateInternal();
            transformComponent.m_GameObject = this;
            m_Transform = transformComponent;
            m_Components.Add(transformComponent);
            Lifecycle.RegisterGameObject(this);
        }

        /// <summary>
        /// In a loaded scene, active in the hierarchy and not on its way out: its scripts run.
        /// </summary>
        internal bool IsLiveActive
        {
            get { return !m_Destroyed && !m_BeingDestroyed && m_Scene != null && activeInHierarchy; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_Layer = value;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is accepted here, whereas Unity rejects a tag that is not
            // defined in the tag manager.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // This is only a string comparison, whereas Unity logs an error when the tag is not
            // defined.
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasLive = IsLiveActive;
            m_ActiveSelf = value;
            if (wasLive != IsLiveActive)
            {
                Lifecycle.Reconcile(this);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return AddComponent(typeof(T)) as T;
        }

        public Component AddComponent(Type componentType)
        {
            return Lifecycle.AddComponent(this, componentType, true);
        }

        public T GetComponent<T>()
        {
            // A type that is neither a Component nor an interface gives null in this stub, unlike
            // Unity, which throws an ArgumentException for such a type.
            Component found = GetComponent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth first, this object first; inactive objects are skipped unless includeInactive.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component found = GetComponentInChildren(typeof(T), includeInactive);
            return found == null ? default(T) : (T)(object)found;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component own = GetComponent(type);
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                Component found = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed && c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.m_GameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            Component found = GetComponentInParent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                Component found = t.m_GameObject.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // ---- finding ----

        /// <summary>
        /// An active object by name, or by a path of names separated by '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string trimmed = name.TrimStart('/');
            int slash = trimmed.IndexOf('/');
            string first = slash < 0 ? trimmed : trimmed.Substring(0, slash);
            foreach (GameObject go in Lifecycle.LiveObjects())
            {
                if (!go.IsLiveActive || go.name != first)
                {
                    continue;
                }
                if (slash < 0)
                {
                    if (!name.StartsWith("/") || go.m_Transform.m_Parent == null)
                    {
                        return go;
                    }
                    continue;
                }
                if (name.StartsWith("/") && go.m_Transform.m_Parent != null)
                {
                    continue;
                }
                Transform found = go.m_Transform.Find(trimmed.Substring(slash + 1));
                if (found != null && found.m_GameObject.activeInHierarchy)
                {
                    return found.m_GameObject;
                }
            }
            return null;
        }
    }
}
