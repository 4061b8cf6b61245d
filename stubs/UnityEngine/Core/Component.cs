// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a GameObject; Behaviour adds enabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        /// <summary>
        /// Set once the component's object has been live (active in a scene): Awake has run.
        /// </summary>
        internal bool m_Awoken;

        internal override bool IsAlive
        {
            get { return !m_Destroyed && m_GameObject != null; }
        }

        internal override string GetNameInternal()
        {
            return m_GameObject != null ? m_GameObject.name : base.GetNameInternal();
        }

        internal override void SetNameInternal(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetNameInternal(value);
            }
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.m_Transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Engine hook: right after the component joins its GameObject (before Awake).
        /// </summary>
        internal virtual void OnAddedInternal()
        {
        }

        /// <summary>
        /// Engine hook: when the component is destroyed (after OnDestroy).
        /// </summary>
        internal virtual void OnRemovedInternal()
        {
        }

        /// <summary>
        /// Engine hook for a placeholder made by Resources for missing art: fill what an authored
        /// asset would hold (a sprite, a target graphic...). name is the asset or field name.
        /// </summary>
        internal virtual void OnBlankCreated(string blankName)
        {
        }

        /// <summary>
        /// Brings the component's Awake/OnEnable/OnDisable state in line with whether its object
        /// is live. Plain components only remember that they have been live.
        /// </summary>
        internal virtual void ReconcileState(bool live)
        {
            if (live)
            {
                m_Awoken = true;
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        internal bool m_Enabled = true;
        /// <summary>
        /// True between OnEnable and OnDisable (also for behaviours without those methods).
        /// </summary>
        internal bool m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Lifecycle.OnEnabledChanged(this);
            }
        }

        /// <summary>
        /// True once OnEnable has run while the object is active and the behaviour enabled (so
        /// false during Awake, as in Unity).
        /// </summary>
        public bool isActiveAndEnabled
        {
            get { return m_EnableCalled && IsAlive && m_GameObject.IsLiveActive; }
        }

        internal override void ReconcileState(bool live)
        {
            if (live)
            {
                if (!m_Awoken)
                {
                    m_Awoken = true;
                    Lifecycle.OnAwake(this);
                    if (!IsAlive || !m_GameObject.IsLiveActive)
                    {
                        return;
                    }
                }
                if (m_Enabled)
                {
                    if (!m_EnableCalled)
                    {
                        m_EnableCalled = true;
                        Lifecycle.OnEnableMessage(this);
                    }
                }
                else if (m_EnableCalled)
                {
                    m_EnableCalled = false;
                    Lifecycle.OnDisableMessage(this);
                }
            }
            else if (m_EnableCalled)
            {
                m_EnableCalled = false;
                Lifecycle.OnDisableMessage(this);
            }
        }
    }
}
