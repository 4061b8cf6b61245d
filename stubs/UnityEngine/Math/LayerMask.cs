// Stand-in for UnityEngine.LayerMask (Unity engine): a fixed layer table (Unity's built-ins plus the project's layers).
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Unity's built-in layers 0-5 and the user layers the game names (LayerMask.NameToLayer /
        /// GetMask in src/), from 8 on. "GamePlay" is a sorting layer (Renderer.sortingLayerName), not
        /// one of these.
        /// </summary>
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Guide";
            names[9] = "Marble";
            names[10] = "Obstacle";
            names[11] = "Prop";
            names[12] = "MapPart";
            names[13] = "MarbleClick";
            names[14] = "RenderImage";
            return names;
        }

        /// <summary>
        /// -1 for a name that is not in the table, as in Unity.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (layerName == null)
            {
                return -1;
            }
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_Names.Length)
            {
                return "";
            }
            return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new System.ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
