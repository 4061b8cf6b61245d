// Stand-in for Unity's Object.Instantiate (Unity engine): clones a GameObject tree with its components' serialized fields.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Instantiation
    {
        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool instantiateInWorldSpace, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go != null || component != null)
            {
                GameObject source = go ?? component.m_GameObject;
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
                GameObject clone = CloneGameObject(source, parent, instantiateInWorldSpace, hasPose, position, rotation, map);
                if (go != null)
                {
                    return clone;
                }
                Object mapped;
                return map.TryGetValue(component, out mapped) ? mapped : null;
            }
            ScriptableObject scriptable = original as ScriptableObject;
            if (scriptable != null)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(scriptable.GetType());
                SerializedData.CopyFields(scriptable, copy, null);
                copy.name = scriptable.name + "(Clone)";
                return copy;
            }
            // Any other object is a memberwise copy in this stub, so a field holding a list, array
            // or other reference is shared with the original. Unity's Instantiate gives the clone
            // its own copy of the object's data.
            Object shallow = original.MemberwiseCloneInternal();
            shallow.name = original.name + "(Clone)";
            return shallow;
        }

        /// <summary>
        /// New GameObjects and new component instances (field initialisers run), serialized fields
        /// copied with references inside the tree remapped; the clone goes under the parent or into
        /// the active scene and its scripts get Awake/OnEnable if active.
        /// </summary>
        private static GameObject CloneGameObject(GameObject source, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation, Dictionary<Object, Object> map)
        {
            SceneData scene = parent != null ? parent.m_GameObject.m_Scene : SceneManager.SceneForNewObjects;
            Lifecycle.Suspend();
            try
            {
                GameObject root = CloneNode(source, scene, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from != null)
                    {
                        SerializedData.CopyFields(from, pair.Value, map);
                    }
                }
                root.name = source.name + "(Clone)";

                Transform t = root.m_Transform;
                Transform st = source.m_Transform;
                if (parent != null)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                    if (hasPose)
                    {
                        t.position = position;
                        t.rotation = rotation;
                    }
                    else if (worldSpace)
                    {
                        t.position = st.position;
                        t.rotation = st.rotation;
                        Vector3 world = st.lossyScale;
                        Vector3 parentScale = parent.lossyScale;
                        t.m_LocalScale = new Vector3(Divide(world.x, parentScale.x), Divide(world.y, parentScale.y), Divide(world.z, parentScale.z));
                    }
                }
                else if (hasPose)
                {
                    t.m_LocalPosition = position;
                    t.localRotation = rotation;
                }
                else if (st.m_Parent != null)
                {
                    t.m_LocalPosition = st.position;
                    t.m_LocalRotation = st.rotation;
                    t.m_LocalScale = st.lossyScale;
                }
                Lifecycle.MarkPending(root);
                return root;
            }
            finally
            {
                Lifecycle.Resume();
            }
        }

        private static float Divide(float a, float b)
        {
            return Math.Abs(b) < 1e-12f ? a : a / b;
        }

        private static GameObject CloneNode(GameObject source, SceneData scene, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, scene, source.m_Transform is RectTransform);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.m_Layer = source.m_Layer;
            clone.m_Tag = source.m_Tag;
            map[source] = clone;

            Transform st = source.m_Transform;
            Transform ct = clone.m_Transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            map[st] = ct;
            if (st is RectTransform)
            {
                SerializedData.CopyFields(st, ct, null);
            }

            foreach (Component c in source.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform)
                {
                    continue;
                }
                Component copy = Lifecycle.AddComponent(clone, c.GetType(), false);
                if (copy != null)
                {
                    map[c] = copy;
                }
            }

            foreach (Transform child in st.m_Children.ToArray())
            {
                if (child.m_GameObject.m_Destroyed)
                {
                    continue;
                }
                GameObject childClone = CloneNode(child.m_GameObject, scene, map);
                childClone.m_Transform.m_Parent = ct;
                ct.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }
    }
}
