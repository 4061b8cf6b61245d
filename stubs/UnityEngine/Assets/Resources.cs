// Stand-in for UnityEngine.Resources (Unity engine): files under Application.dataPath/Resources; missing art comes back as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using LitJson;

namespace UnityEngine
{
    /// <summary>
    /// TextAsset from &lt;path&gt;.json/.txt/.bytes; a ScriptableObject from &lt;path&gt;.asset (JSON of
    /// its serialized fields); a Sprite the size of the image &lt;path&gt;.png. Missing data (TextAsset,
    /// ScriptableObject) is null. Missing art is a blank, cached per path: Sprite, texture,
    /// AudioClip, VideoClip, RenderTexture, material, a GameObject prefab, or a prefab carrying the
    /// asked component (whose null GameObject/Component fields get blank child objects named as the
    /// fields). Prefabs are assets: in no scene, no Awake. Lookup ignores case, like Unity's.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".yaml", ".html", ".htm" };
        private static readonly string[] s_AssetExtensions = { ".asset" };
        private static readonly string[] s_PrefabExtensions = { ".prefab" };
        private static readonly string[] s_ImageExtensions = { ".png" };
        private const int MaxBlankDepth = 3;

        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();
        private static Dictionary<string, List<string>> s_Index;
        private static string s_IndexRoot;

        internal static string Root
        {
            get { return Application.dataPath + "/Resources"; }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            Type type = systemTypeInstance ?? typeof(Object);
            string normalized = Normalize(path);
            string assetName = normalized.Substring(normalized.LastIndexOf('/') + 1);
            string key = type.FullName + "|" + normalized.ToLowerInvariant();
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }

            Object result = null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(normalized, s_TextExtensions);
                if (file != null)
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    TextAsset text = new TextAsset(bytes);
                    text.name = assetName;
                    result = text;
                }
                else if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (result == null && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(normalized, s_AssetExtensions);
                if (file == null || type.IsAbstract)
                {
                    return null;
                }
                result = ReadScriptableObject(file, type, assetName);
                if (result == null)
                {
                    return null;
                }
            }
            if (result == null && (type == typeof(GameObject) || type == typeof(Object)))
            {
                result = GetPrefab(normalized, assetName);
            }
            if (result == null && typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = GetPrefab(normalized, assetName);
                Component component = prefab.GetComponent(type);
                if (component == null)
                {
                    component = AddBlankComponent(prefab, type, assetName, 0);
                }
                return component;
            }
            if (result == null && type == typeof(Sprite))
            {
                result = ReadSprite(FindFile(normalized, s_ImageExtensions), assetName);
            }
            if (result == null)
            {
                result = CreateBlankAsset(type, assetName);
            }
            if (result != null)
            {
                s_Cache[key] = result;
            }
            return result;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        /// <summary>
        /// Finishes at the start of the next frame (asset set, completed raised).
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            AsyncScheduler.CompleteAfterFrames(request, 1, () => request.m_Asset = Load(path, type));
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            AsyncScheduler.CompleteAfterFrames(operation, 1, null);
            return operation;
        }

        // ---- files ----

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static string FindFile(string path, string[] extensions)
        {
            EnsureIndex();
            List<string> files;
            if (s_Index.TryGetValue(path.ToLowerInvariant(), out files))
            {
                foreach (string extension in extensions)
                {
                    foreach (string file in files)
                    {
                        if (file.EndsWith(extension, StringComparison.OrdinalIgnoreCase) && File.Exists(file))
                        {
                            return file;
                        }
                    }
                }
            }
            foreach (string extension in extensions)
            {
                string direct = Root + "/" + path + extension;
                if (File.Exists(direct))
                {
                    s_Index = null;
                    return direct;
                }
            }
            return null;
        }

        private static void EnsureIndex()
        {
            string root = Root;
            if (s_Index != null && s_IndexRoot == root)
            {
                return;
            }
            s_IndexRoot = root;
            s_Index = new Dictionary<string, List<string>>();
            if (!Directory.Exists(root))
            {
                return;
            }
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string relative = file.Substring(root.Length).Replace('\\', '/').Trim('/');
                int dot = relative.LastIndexOf('.');
                int slash = relative.LastIndexOf('/');
                if (dot > slash)
                {
                    relative = relative.Substring(0, dot);
                }
                string key = relative.ToLowerInvariant();
                List<string> list;
                if (!s_Index.TryGetValue(key, out list))
                {
                    list = new List<string>();
                    s_Index[key] = list;
                }
                list.Add(file.Replace('\\', '/'));
            }
        }

        private static ScriptableObject ReadScriptableObject(string file, Type type, string assetName)
        {
            try
            {
                ScriptableObject instance = ScriptableObject.CreateInstance(type);
                if (instance == null)
                {
                    return null;
                }
                string json = File.ReadAllText(file, Encoding.UTF8);
                if (json.Trim().Length > 0)
                {
                    SerializedData.FromJson(JsonMapper.ToObject(json), instance);
                }
                SerializedData.FillDefaults(instance, 0);
                instance.name = assetName;
                return instance;
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: could not read " + file + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// A sprite of a whole .png image: its pixel size from the file's header (pivot in the
        /// centre, 100 pixels per unit), no picture.
        /// </summary>
        private static Sprite ReadSprite(string file, string assetName)
        {
            if (file == null)
            {
                return null;
            }
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                if (stream.Read(header, 0, header.Length) < header.Length)
                {
                    return null;
                }
            }
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = assetName;
            return sprite;
        }

        // ---- blanks ----

        private static GameObject GetPrefab(string path, string assetName)
        {
            string key = path.ToLowerInvariant();
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                string file = FindFile(path, s_PrefabExtensions);
                prefab = file != null ? PrefabFile.Build(file, assetName) : new GameObject(assetName, null, false);
                s_Prefabs[key] = prefab;
            }
            return prefab;
        }

        private static Object CreateBlankAsset(Type type, string assetName)
        {
            if (type == typeof(Texture))
            {
                type = typeof(Texture2D);
            }
            if (type.IsAbstract || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)
                || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset))
            {
                return null;
            }
            Object blank;
            try
            {
                blank = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
            blank.name = assetName;
            return blank;
        }

        private static bool IsEngineType(Type type)
        {
            string ns = type.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal)
                || ns == "TMPro" || ns.StartsWith("DG.", StringComparison.Ordinal));
        }

        /// <summary>
        /// A concrete type to stand for an abstract field type: the first non-abstract subclass,
        /// preferring the same namespace (Graphic gives Image).
        /// </summary>
        private static Type ConcreteType(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface)
            {
                return type;
            }
            Type found;
            if (s_Concrete.TryGetValue(type, out found))
            {
                return found;
            }
            List<Type> candidates = new List<Type>();
            foreach (Type t in type.Assembly.GetTypes())
            {
                if (!t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && type.IsAssignableFrom(t))
                {
                    candidates.Add(t);
                }
            }
            candidates.Sort((a, b) =>
            {
                int sameA = a.Namespace == type.Namespace ? 0 : 1;
                int sameB = b.Namespace == type.Namespace ? 0 : 1;
                return sameA != sameB ? sameA.CompareTo(sameB) : string.CompareOrdinal(a.FullName, b.FullName);
            });
            found = candidates.Count > 0 ? candidates[0] : null;
            s_Concrete[type] = found;
            return found;
        }

        private static Component AddBlankComponent(GameObject prefab, Type type, string blankName, int depth)
        {
            Type concrete = ConcreteType(type);
            if (concrete == null)
            {
                return null;
            }
            Component component = typeof(Transform).IsAssignableFrom(concrete)
                ? (concrete == typeof(RectTransform) ? Lifecycle.EnsureRectTransform(prefab) : prefab.m_Transform)
                : Lifecycle.AddComponent(prefab, concrete, true);
            if (component == null)
            {
                return null;
            }
            component.OnBlankCreated(blankName);
            if (depth < MaxBlankDepth)
            {
                FillBlankFields(component, depth);
            }
            return component;
        }

        /// <summary>
        /// An authored prefab would have its references set: null GameObject/Component fields of a
        /// game script get blank child objects named as the fields (except those a prefab file
        /// leaves unassigned).
        /// </summary>
        internal static void FillBlankFields(Component component, int depth, ICollection<string> unassigned = null)
        {
            if (IsEngineType(component.GetType()))
            {
                return;
            }
            foreach (FieldInfo field in SerializedData.GetFields(component.GetType()))
            {
                Type fieldType = field.FieldType;
                if (IsEngineType(field.DeclaringType) || !typeof(Object).IsAssignableFrom(fieldType))
                {
                    continue;
                }
                if (field.GetValue(component) as Object != null || (unassigned != null && unassigned.Contains(field.Name)))
                {
                    continue;
                }
                if (fieldType == typeof(GameObject))
                {
                    field.SetValue(component, NewBlankChild(component, field.Name, false));
                    continue;
                }
                if (!typeof(Component).IsAssignableFrom(fieldType))
                {
                    continue;
                }
                Type concrete = ConcreteType(fieldType);
                if (concrete == null)
                {
                    continue;
                }
                GameObject child = NewBlankChild(component, field.Name, concrete == typeof(RectTransform));
                Component blank = AddBlankComponent(child, concrete, field.Name, depth + 1);
                if (blank != null && fieldType.IsInstanceOfType(blank))
                {
                    field.SetValue(component, blank);
                }
            }
            SerializedData.FillDefaults(component, 0);
        }

        private static GameObject NewBlankChild(Component owner, string childName, bool rect)
        {
            Transform parent = owner.m_GameObject.m_Transform;
            GameObject child = new GameObject(childName, owner.m_GameObject.m_Scene, rect || parent is RectTransform);
            child.m_Layer = owner.m_GameObject.m_Layer;
            child.m_Transform.m_Parent = parent;
            parent.m_Children.Add(child.m_Transform);
            return child;
        }

        internal static void ForgetPath(string resourcesPath)
        {
            string suffix = "|" + Normalize(resourcesPath).ToLowerInvariant();
            foreach (string key in new List<string>(s_Cache.Keys))
            {
                if (key.EndsWith(suffix, StringComparison.Ordinal))
                {
                    s_Cache.Remove(key);
                }
            }
            s_Index = null;
        }

        internal static void Reindex()
        {
            s_Index = null;
        }

        internal static void ResetCaches()
        {
            s_Cache.Clear();
            s_Prefabs.Clear();
            s_Index = null;
        }
    }
}
