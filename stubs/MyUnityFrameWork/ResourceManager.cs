// Stand-in for ResourceManager (MyUnityFrameWork, the game's customised fork): loads resources by bare file name over an index of the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Resources by bare file name. The index maps every file under Application.dataPath + "/Resources"
/// (by its file name without extension, any case) to its path relative to Resources without extension,
/// the path Resources.Load takes. It is built on first use and built again by Refresh, when dataPath
/// changes, and whenever a name is not found (so files saved since are seen).
/// </summary>
public static class ResourceManager
{
    private static Dictionary<string, string> s_index;
    private static string s_indexRoot;

    static ResourceManager()
    {
        EngineLoop.ResetHooks += () => s_index = null;
    }

    /// <summary>
    /// Resources.Load of the indexed path. A name not in the index goes to Resources.Load as it is
    /// (a blank placeholder for art and prefabs, null for data).
    /// </summary>
    public static T Load<T>(string name) where T : UnityEngine.Object
    {
        string path;
        if (TryGetPath(name, out path))
        {
            return Resources.Load<T>(path);
        }
        return Resources.Load<T>(name);
    }

    /// <summary>
    /// True when a file of that name (without extension) is under Resources.
    /// </summary>
    public static bool GetResourceIsExist(string name)
    {
        return TryGetPath(name, out _);
    }

    /// <summary>
    /// Hook: builds the index again from the files now under Resources.
    /// </summary>
    public static void Refresh()
    {
        string root = ResourcesRoot();
        Dictionary<string, string> index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (Directory.Exists(root))
        {
            List<string> files = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string name = Path.GetFileNameWithoutExtension(file);
                if (index.ContainsKey(name))
                {
                    continue;
                }
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                index.Add(name, relative.Substring(0, relative.Length - Path.GetExtension(relative).Length));
            }
        }
        s_index = index;
        s_indexRoot = root;
    }

    private static bool TryGetPath(string name, out string path)
    {
        path = null;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        if (s_index == null || s_indexRoot != ResourcesRoot())
        {
            Refresh();
        }
        else if (s_index.TryGetValue(name, out path))
        {
            return true;
        }
        else
        {
            Refresh();
        }
        return s_index.TryGetValue(name, out path);
    }

    private static string ResourcesRoot()
    {
        return Application.dataPath + "/Resources";
    }
}
