// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are built by code the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private sealed class Registration
        {
            public string Name;
            public Action Build;
        }

        private enum OpKind
        {
            Load,
            Unload
        }

        private sealed class Operation
        {
            public OpKind Kind;
            public int BuildIndex;
            public LoadSceneMode Mode;
            public SceneData Target;
            public AsyncOperation Async;
            public int RequestFrame;
            public bool Immediate;
        }

        private static readonly List<Registration> s_Registrations = new List<Registration>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<SceneData> s_Building = new List<SceneData>();
        private static readonly List<Operation> s_Operations = new List<Operation>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;

        /// <summary>
        /// Host hook: build creates the scene's objects; it runs with that scene as the one new
        /// objects land in, and their Awake/OnEnable run after it returns (as after a scene load).
        /// Build index = order of registration; registering a name again replaces its build.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            foreach (Registration r in s_Registrations)
            {
                if (r.Name == name)
                {
                    r.Build = build;
                    return;
                }
            }
            Registration registration = new Registration();
            registration.Name = name;
            registration.Build = build;
            s_Registrations.Add(registration);
        }

        /// <summary>
        /// The scene new objects go to: the one being built, else the active one (an empty
        /// "Untitled" scene exists before any load).
        /// </summary>
        internal static SceneData SceneForNewObjects
        {
            get
            {
                if (s_Building.Count > 0)
                {
                    return s_Building[s_Building.Count - 1];
                }
                return EnsureActive();
            }
        }

        private static SceneData EnsureActive()
        {
            if (s_Active == null)
            {
                s_Active = new SceneData("Untitled");
                s_Active.IsLoaded = true;
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(EnsureActive());
        }

        /// <summary>
        /// Private here; Unity offers this step publicly as SceneManager.SetActiveScene, which this
        /// stub lacks.
        /// </summary>
        private static void SetActive(SceneData data)
        {
            s_Active = data;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in s_Loaded)
            {
                if (data.Name == name)
                {
                    return new Scene(data);
                }
            }
            return new Scene(null);
        }

        // ---- loading ----

        /// <summary>
        /// As in Unity the scene loads at the start of the next frame, not at once.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(IndexOf(sceneName, sceneName), mode, true);
        }

        /// <summary>
        /// progress 0.9 on the next frame, loaded (isDone, completed raised) on the one after.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(IndexOf(sceneName, sceneName), mode, false);
        }

        private static int IndexOf(string sceneName, string shown)
        {
            for (int i = 0; i < s_Registrations.Count; i++)
            {
                if (s_Registrations[i].Name == sceneName)
                {
                    return i;
                }
            }
            Debug.LogError("Scene '" + shown + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return -1;
        }

        private static AsyncOperation Queue(int buildIndex, LoadSceneMode mode, bool immediate)
        {
            if (buildIndex < 0)
            {
                return null;
            }
            Operation op = new Operation();
            op.Kind = OpKind.Load;
            op.BuildIndex = buildIndex;
            op.Mode = mode;
            op.Immediate = immediate;
            op.RequestFrame = Time.frameCount;
            op.Async = new AsyncOperation();
            s_Operations.Add(op);
            return op.Async;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return QueueUnload(GetSceneByName(sceneName).m_Data, sceneName);
        }

        /// <summary>
        /// The scene's objects are destroyed at the start of the next frame. A scene that is not
        /// loaded (or already unloading) gives null; the last loaded scene cannot be unloaded.
        /// </summary>
        private static AsyncOperation QueueUnload(SceneData data, string shown)
        {
            if (data == null || !data.IsLoaded || data.Unloading || data == s_DontDestroy)
            {
                return null;
            }
            int others = 0;
            foreach (SceneData loaded in s_Loaded)
            {
                if (loaded != data && !loaded.Unloading)
                {
                    others++;
                }
            }
            if (others == 0)
            {
                Debug.LogWarning("Unloading the last loaded scene " + shown + " is not supported.");
                return null;
            }
            data.Unloading = true;
            Operation op = new Operation();
            op.Kind = OpKind.Unload;
            op.Target = data;
            op.RequestFrame = Time.frameCount;
            op.Async = new AsyncOperation();
            s_Operations.Add(op);
            return op.Async;
        }

        /// <summary>
        /// Frame start: runs the queued operations that are due, in order; one not ready holds
        /// back those after it.
        /// </summary>
        internal static void ProcessOperations()
        {
            while (s_Operations.Count > 0)
            {
                Operation op = s_Operations[0];
                if (Time.frameCount <= op.RequestFrame)
                {
                    return;
                }
                if (op.Kind == OpKind.Load && !op.Immediate)
                {
                    if (op.Async.progress < 0.9f)
                    {
                        op.Async.InternalSetProgress(0.9f);
                        return;
                    }
                    if (!op.Async.allowSceneActivation || Time.frameCount <= op.RequestFrame + 1)
                    {
                        return;
                    }
                }
                s_Operations.RemoveAt(0);
                if (op.Kind == OpKind.Load)
                {
                    ExecuteLoad(op.BuildIndex, op.Mode);
                }
                else
                {
                    ExecuteUnload(op.Target);
                }
                op.Async.InternalComplete();
            }
        }

        private static void ExecuteLoad(int buildIndex, LoadSceneMode mode)
        {
            Registration registration = s_Registrations[buildIndex];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    ExecuteUnload(old, false);
                }
                s_Active = null;
            }
            SceneData scene = new SceneData(registration.Name);
            scene.IsLoaded = true;
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                SetActive(scene);
            }
            s_Building.Add(scene);
            Lifecycle.Suspend();
            try
            {
                if (registration.Build != null)
                {
                    registration.Build();
                }
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
            finally
            {
                s_Building.Remove(scene);
                foreach (GameObject root in Lifecycle.RootsOf(scene))
                {
                    Lifecycle.MarkPending(root);
                }
                Lifecycle.Resume();
            }
        }

        private static void ExecuteUnload(SceneData scene)
        {
            ExecuteUnload(scene, true);
        }

        private static void ExecuteUnload(SceneData scene, bool pickNewActive)
        {
            if (!scene.IsLoaded)
            {
                return;
            }
            Lifecycle.DestroyScene(scene);
            scene.IsLoaded = false;
            scene.Unloading = false;
            s_Loaded.Remove(scene);
            if (pickNewActive && s_Active == scene)
            {
                SetActive(s_Loaded.Count > 0 ? s_Loaded[0] : null);
            }
        }

        /// <summary>
        /// Object.DontDestroyOnLoad: a root object (or a component's root object) moves to the
        /// DontDestroyOnLoad scene, which no load or unload touches.
        /// </summary>
        internal static void MarkDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null)
            {
                Component component = target as Component;
                go = component == null ? null : component.m_GameObject;
            }
            if (go == null || go.m_Scene == null)
            {
                return;
            }
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (s_DontDestroy == null)
            {
                s_DontDestroy = new SceneData("DontDestroyOnLoad");
                s_DontDestroy.IsLoaded = true;
            }
            Lifecycle.SetSceneOfTree(go, s_DontDestroy);
        }

        internal static void ResetScenes()
        {
            s_Loaded.Clear();
            s_Building.Clear();
            s_Operations.Clear();
            s_Active = null;
            s_DontDestroy = null;
        }
    }
}
