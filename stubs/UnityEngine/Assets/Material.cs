// Stand-in for UnityEngine.Material and Shader (Unity engine): named property values only.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, float> pair in source.m_Floats)
            {
                m_Floats[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }
}
