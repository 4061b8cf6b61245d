// Stand-in for Unity's native object lifecycle (Unity engine): registries, Awake/OnEnable/Start/OnDisable/OnDestroy, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The Unity messages a script type declares, looked up once per type by name (public or
    /// private, on the type and its bases).
    /// </summary>
    internal sealed class MessageSet
    {
        internal MethodInfo Awake;
        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo FixedUpdate;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnEnable;
        internal MethodInfo OnDisable;
        internal MethodInfo OnDestroy;
        internal MethodInfo OnApplicationQuit;
        internal MethodInfo OnApplicationFocus;
        internal MethodInfo OnApplicationPause;
    }

    internal static class Lifecycle
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, MessageSet> s_Messages = new Dictionary<Type, MessageSet>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private static int s_Suspend;
        private static readonly List<GameObject> s_Pending = new List<GameObject>();

        private struct DestroyEntry
        {
            public Object Target;
            public double Due;
        }

        private static readonly List<DestroyEntry> s_DestroyQueue = new List<DestroyEntry>();

        // ---- registries ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static GameObject[] LiveObjects()
        {
            return s_Objects.FindAll(go => !go.m_Destroyed).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.IsLiveActive)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                        if (firstOnly)
                        {
                            yield break;
                        }
                    }
                }
            }
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            return s_Objects.FindAll(go => !go.m_Destroyed && go.m_Scene == scene && go.m_Transform.m_Parent == null);
        }

        internal static void SetSceneOfTree(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                SetSceneOfTree(child.m_GameObject, scene);
            }
        }

        // ---- messages ----

        internal static MessageSet GetMessages(Type type)
        {
            MessageSet set;
            if (!s_Messages.TryGetValue(type, out set))
            {
                set = new MessageSet();
                set.Awake = FindMethodByName(type, "Awake");
                set.Start = FindMethodByName(type, "Start");
                set.Update = FindMethodByName(type, "Update");
                set.FixedUpdate = FindMethodByName(type, "FixedUpdate");
                set.LateUpdate = FindMethodByName(type, "LateUpdate");
                set.OnEnable = FindMethodByName(type, "OnEnable");
                set.OnDisable = FindMethodByName(type, "OnDisable");
                set.OnDestroy = FindMethodByName(type, "OnDestroy");
                set.OnApplicationQuit = FindMethodByName(type, "OnApplicationQuit");
                set.OnApplicationFocus = FindMethodByName(type, "OnApplicationFocus");
                set.OnApplicationPause = FindMethodByName(type, "OnApplicationPause");
                s_Messages[type] = set;
            }
            return set;
        }

        /// <summary>
        /// An instance method with that name and at most one parameter, public or private, on the
        /// type or its bases (the most derived wins); engine base classes are not searched.
        /// </summary>
        internal static MethodInfo FindMethodByName(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_Methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 0 && (best == null || best.GetParameters().Length > 0))
                    {
                        best = m;
                    }
                    else if (count == 1 && best == null)
                    {
                        best = m;
                    }
                }
                if (best != null)
                {
                    found = best;
                    break;
                }
            }
            byName[name] = found;
            return found;
        }

        /// <summary>
        /// Calls a message; an exception is logged and the loop goes on. A message written as a
        /// coroutine (IEnumerator Start...) is started as one.
        /// </summary>
        internal static void Call(Object target, MethodInfo method, object arg)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                object[] args = ParameterCount(method) == 0 ? null : new object[] { arg };
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour behaviour = target as MonoBehaviour;
                // A message that returns an IEnumerator is started as a coroutine whatever its
                // name, so in this stub an IEnumerator Awake also runs as one, unlike Unity, where
                // Awake cannot act as a coroutine.
                if (routine != null && behaviour != null && behaviour.IsAlive && behaviour.m_GameObject.IsLiveActive)
                {
                    CoroutineRunner.Start(behaviour, routine);
                }
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
        }

        private static readonly Dictionary<MethodInfo, int> s_ParameterCounts = new Dictionary<MethodInfo, int>();

        private static int ParameterCount(MethodInfo method)
        {
            int count;
            if (!s_ParameterCounts.TryGetValue(method, out count))
            {
                count = method.GetParameters().Length;
                s_ParameterCounts[method] = count;
            }
            return count;
        }

        /// <summary>
        /// The named method on every script of an active object, disabled scripts included (the
        /// hook the 2D physics uses for OnTriggerEnter2D, OnCollisionEnter2D...). True if any had it.
        /// </summary>
        internal static bool SendMessage(GameObject go, string methodName, object value)
        {
            bool received = false;
            if (!go.IsLiveActive)
            {
                return false;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour == null || !behaviour.IsAlive)
                {
                    continue;
                }
                MethodInfo method = FindMethodByName(behaviour.GetType(), methodName);
                if (method != null)
                {
                    received = true;
                    Call(behaviour, method, value);
                }
            }
            return received;
        }

        internal static void OnAwake(Behaviour b)
        {
            MonoBehaviour behaviour = b as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            if (!behaviour.m_Registered)
            {
                behaviour.m_Registered = true;
                s_Behaviours.Add(behaviour);
            }
            Call(behaviour, GetMessages(behaviour.GetType()).Awake, null);
        }

        internal static void OnEnableMessage(Behaviour b)
        {
            MonoBehaviour behaviour = b as MonoBehaviour;
            if (behaviour != null)
            {
                Call(behaviour, GetMessages(behaviour.GetType()).OnEnable, null);
            }
        }

        internal static void OnDisableMessage(Behaviour b)
        {
            MonoBehaviour behaviour = b as MonoBehaviour;
            if (behaviour != null)
            {
                Call(behaviour, GetMessages(behaviour.GetType()).OnDisable, null);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.IsAlive)
            {
                return;
            }
            if (s_Suspend > 0)
            {
                s_Pending.Add(b.m_GameObject);
                return;
            }
            bool live = b.m_GameObject.IsLiveActive;
            if (live || b.m_EnableCalled)
            {
                b.ReconcileState(live);
            }
        }

        // ---- adding components ----

        internal static Component AddComponent(GameObject go, Type type, bool withRequirements)
        {
            if (type == null)
            {
                throw new ArgumentNullException("componentType");
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + type.FullName);
                return null;
            }
            if (go.m_Destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (type == typeof(RectTransform))
            {
                return EnsureRectTransform(go);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.m_Transform;
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "' because it is abstract. Add component of type that is derived from '" + type.Name + "' instead.");
                return null;
            }
            if (withRequirements)
            {
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    if (Attribute.IsDefined(t, typeof(DisallowMultipleComponent), false) && go.GetComponent(t) != null)
                    {
                        Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                        return null;
                    }
                }
                foreach (RequireComponent require in (RequireComponent[])Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
                {
                    foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    {
                        if (required != null && required != type && go.GetComponent(required) == null)
                        {
                            AddComponent(go, required, true);
                        }
                        else if (required == typeof(RectTransform))
                        {
                            EnsureRectTransform(go);
                        }
                    }
                }
            }

            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
                return null;
            }
            component.m_GameObject = go;
            go.m_Components.Add(component);
            component.OnAddedInternal();
            if (s_Suspend > 0)
            {
                s_Pending.Add(go);
            }
            else if (go.IsLiveActive)
            {
                component.ReconcileState(true);
            }
            return component;
        }

        /// <summary>
        /// Swaps the object's Transform for a RectTransform holding the same values and children.
        /// </summary>
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            RectTransform existing = go.m_Transform as RectTransform;
            if (existing != null)
            {
                return existing;
            }
            Transform old = go.m_Transform;
            RectTransform rect = RectTransform.CreateRectInternal();
            rect.m_GameObject = go;
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            rect.m_Awoken = old.m_Awoken;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = rect;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rect;
                rect.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            int slot = go.m_Components.IndexOf(old);
            go.m_Components[slot] = rect;
            go.m_Transform = rect;
            return rect;
        }

        // ---- activation ----

        /// <summary>
        /// While suspended (a scene being built, a clone being made) Awake/OnEnable wait; Resume runs
        /// them for everything touched, parents before children, as Unity does after loading.
        /// </summary>
        internal static void Suspend()
        {
            s_Suspend++;
        }

        internal static void Resume()
        {
            if (s_Suspend > 0)
            {
                s_Suspend--;
            }
            if (s_Suspend > 0)
            {
                return;
            }
            while (s_Pending.Count > 0)
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_Pending)
                {
                    GameObject root = go.m_Transform.root.m_GameObject;
                    if (!roots.Contains(root))
                    {
                        roots.Add(root);
                    }
                }
                s_Pending.Clear();
                foreach (GameObject root in roots)
                {
                    ReconcileTree(root);
                }
            }
        }

        internal static void MarkPending(GameObject go)
        {
            if (s_Suspend > 0)
            {
                s_Pending.Add(go);
            }
            else
            {
                ReconcileTree(go);
            }
        }

        internal static void Reconcile(GameObject go)
        {
            if (s_Suspend > 0)
            {
                s_Pending.Add(go);
                return;
            }
            ReconcileTree(go);
        }

        /// <summary>
        /// Walks the object and its children: live ones get Awake/OnEnable (per component, in
        /// order), others get OnDisable and lose their coroutines.
        /// </summary>
        private static void ReconcileTree(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c.m_GameObject != go)
                {
                    continue;
                }
                c.ReconcileState(go.IsLiveActive);
            }
            if (!go.IsLiveActive)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour behaviour = c as MonoBehaviour;
                    if (behaviour != null && behaviour.m_CoroutineCount > 0)
                    {
                        CoroutineRunner.StopAllOf(behaviour);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_Parent == go.m_Transform)
                {
                    ReconcileTree(child.m_GameObject);
                }
            }
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Started && behaviour.m_EnableCalled && behaviour.IsAlive && behaviour.m_GameObject.IsLiveActive)
                {
                    behaviour.m_Started = true;
                    Call(behaviour, GetMessages(behaviour.GetType()).Start, null);
                }
            }
        }

        internal enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        internal static void RunPhase(Phase phase)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Started || !behaviour.m_EnableCalled || !behaviour.IsAlive || !behaviour.m_GameObject.IsLiveActive)
                {
                    continue;
                }
                MessageSet set = GetMessages(behaviour.GetType());
                MethodInfo method = phase == Phase.Update ? set.Update : phase == Phase.FixedUpdate ? set.FixedUpdate : set.LateUpdate;
                if (method != null)
                {
                    Call(behaviour, method, null);
                }
            }
        }

        /// <summary>
        /// OnApplicationQuit / OnApplicationFocus / OnApplicationPause to every script on a live
        /// object.
        /// </summary>
        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.IsAlive || !behaviour.m_GameObject.IsLiveActive)
                {
                    continue;
                }
                MessageSet set = GetMessages(behaviour.GetType());
                MethodInfo method = message == "OnApplicationQuit" ? set.OnApplicationQuit
                    : message == "OnApplicationFocus" ? set.OnApplicationFocus
                    : message == "OnApplicationPause" ? set.OnApplicationPause
                    : FindMethodByName(behaviour.GetType(), message);
                Call(behaviour, method, arg);
            }
        }

        internal static void Compact()
        {
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            DestroyEntry entry;
            entry.Target = obj;
            entry.Due = Time.CurrentTime + Math.Max(0f, t);
            s_DestroyQueue.Add(entry);
        }

        /// <summary>
        /// End of frame: everything whose Destroy is due goes, including what OnDestroy itself
        /// destroys.
        /// </summary>
        internal static void ProcessDestroyQueue()
        {
            double now = Time.CurrentTime;
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_DestroyQueue.Count; i++)
                {
                    if (s_DestroyQueue[i].Due <= now + 1e-9)
                    {
                        due.Add(s_DestroyQueue[i].Target);
                        s_DestroyQueue.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                DestroyComponent(component);
                return;
            }
            ScriptableObject scriptable = obj as ScriptableObject;
            if (scriptable != null)
            {
                scriptable.DestroyInternal();
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            GameObject go = component.m_GameObject;
            if (go == null)
            {
                component.m_Destroyed = true;
                return;
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_EnableCalled)
            {
                behaviour.m_EnableCalled = false;
                OnDisableMessage(behaviour);
            }
            MonoBehaviour script = component as MonoBehaviour;
            if (script != null)
            {
                CoroutineRunner.StopAllOf(script);
                InvokeScheduler.Cancel(script, null);
                if (script.m_Awoken)
                {
                    Call(script, GetMessages(script.GetType()).OnDestroy, null);
                }
            }
            component.OnRemovedInternal();
            go.m_Components.Remove(component);
            component.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_BeingDestroyed)
            {
                return;
            }
            MarkBeingDestroyed(go);
            // OnDisable for everything that was enabled, coroutines stopped.
            ReconcileTree(go);
            SendOnDestroy(go);
            if (go.m_Transform.m_Parent != null)
            {
                go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            Finish(go);
        }

        private static void MarkBeingDestroyed(GameObject go)
        {
            go.m_BeingDestroyed = true;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkBeingDestroyed(child.m_GameObject);
            }
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null)
                {
                    InvokeScheduler.Cancel(script, null);
                    if (script.m_Awoken)
                    {
                        Call(script, GetMessages(script.GetType()).OnDestroy, null);
                    }
                }
                c.OnRemovedInternal();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                SendOnDestroy(child.m_GameObject);
            }
        }

        private static void Finish(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                Finish(child.m_GameObject);
            }
        }

        /// <summary>
        /// Destroys every object of a scene at once (scene unload / single-mode load).
        /// </summary>
        internal static void DestroyScene(SceneData scene)
        {
            foreach (GameObject root in RootsOf(scene))
            {
                DestroyNow(root);
            }
        }

        /// <summary>
        /// EngineLoop.Reset: every object is dropped without messages.
        /// </summary>
        internal static void ResetAll()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                go.m_BeingDestroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Pending.Clear();
            s_DestroyQueue.Clear();
            s_Suspend = 0;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException()
        {
        }

        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
