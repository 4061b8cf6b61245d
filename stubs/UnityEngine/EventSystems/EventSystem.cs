// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour, EventSystem, pointer event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
    }

    public interface IScrollHandler : IEventSystemHandler
    {
    }

    /// <summary>
    /// No pointer is ever over UI here (the host presses buttons by name). The first EventSystem
    /// to be enabled is current; reading current when there is none makes one (a project's UI
    /// root always carries one).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = null;
                    foreach (EventSystem system in s_Systems)
                    {
                        if (system != null && system.isActiveAndEnabled)
                        {
                            s_Current = system;
                            break;
                        }
                    }
                }
                // When no system is enabled, this stub makes one on a new kept-alive GameObject.
                // Unity's EventSystem.current simply returns null in that case.
                if (s_Current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    EventSystem created = go.AddComponent<EventSystem>();
                    if (s_Current == null)
                    {
                        s_Current = created;
                    }
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // This always returns false; Unity raycasts the pointer against UI.
            return false;
        }

        protected virtual void OnEnable()
        {
            if (!s_Systems.Contains(this))
            {
                s_Systems.Add(this);
            }
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        protected virtual void OnDisable()
        {
            s_Systems.Remove(this);
            if (s_Current == this)
            {
                s_Current = null;
            }
        }

        internal static void ResetCurrent()
        {
            s_Systems.Clear();
            s_Current = null;
        }
    }
}
