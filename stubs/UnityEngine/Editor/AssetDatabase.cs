// Stand-in for UnityEditor.AssetDatabase (Unity editor): CreateAsset writes the object's JSON under the project; Refresh re-indexes Resources.
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityEditor
{
    public sealed class AssetDatabase
    {
        private AssetDatabase()
        {
        }

        /// <summary>
        /// path is relative to the project folder (the parent of Application.dataPath), e.g.
        /// "Assets/Resources/LocalFile/x.asset"; the file holds the JSON of the object's serialized
        /// fields (a TextAsset: its text). The object takes the file's name.
        /// </summary>
        public static void CreateAsset(Object asset, string path)
        {
            if (asset == null)
            {
                Debug.LogError("AssetDatabase.CreateAsset: the object is null.");
                return;
            }
            string full = FullPath(path);
            string folder = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            TextAsset text = asset as TextAsset;
            string contents = text != null ? text.text : SerializedData.ToJson(asset);
            File.WriteAllText(full, contents, new UTF8Encoding(false));
            asset.name = Path.GetFileNameWithoutExtension(full);
            ForgetResource(path);
        }

        public static void Refresh()
        {
            Resources.Reindex();
        }

        private static string FullPath(string path)
        {
            string project = Path.GetDirectoryName(Application.dataPath.TrimEnd('/'));
            return Path.Combine(project ?? "", path.Replace('\\', '/'));
        }

        private static void ForgetResource(string path)
        {
            string normalized = path.Replace('\\', '/');
            const string marker = "Resources/";
            int at = normalized.IndexOf(marker, System.StringComparison.Ordinal);
            if (at < 0)
            {
                Resources.Reindex();
                return;
            }
            string relative = normalized.Substring(at + marker.Length);
            int dot = relative.LastIndexOf('.');
            if (dot > relative.LastIndexOf('/'))
            {
                relative = relative.Substring(0, dot);
            }
            Resources.ForgetPath(relative);
        }
    }
}
