// Stand-in for UnityEngine.Collider2D, CircleCollider2D, BoxCollider2D and PolygonCollider2D (Unity engine): the shapes Physics2DWorld simulates and queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField]
        internal bool m_IsTrigger;
        [SerializeField]
        internal Vector2 m_Offset;
        [SerializeField]
        internal PhysicsMaterial2D m_SharedMaterial;
        /// <summary>
        /// Creation order, set by Physics2DWorld: it orders pairs, contacts and equal-distance hits.
        /// </summary>
        internal int m_PhysicsId;

        internal override void OnAddedInternal()
        {
            Physics2DWorld.Register(this);
            SpriteRenderer sprite = m_GameObject.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
            {
                FitTo(sprite.sprite.bounds);
            }
        }

        internal override void OnRemovedInternal()
        {
            Physics2DWorld.Unregister(this);
        }

        /// <summary>
        /// Added to an object with a sprite, a collider takes the sprite's outline, as in Unity.
        /// </summary>
        internal virtual void FitTo(Bounds spriteBounds)
        {
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        public Rigidbody2D attachedRigidbody
        {
            get { return m_GameObject.GetComponentInParent<Rigidbody2D>(); }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField]
        internal float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value < 0.0001f ? 0.0001f : value; }
        }

        internal override void FitTo(Bounds spriteBounds)
        {
            m_Offset = spriteBounds.center;
            m_Radius = Mathf.Max(spriteBounds.extents.x, spriteBounds.extents.y);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        internal Vector2 m_Size = Vector2.one;
        /// <summary>
        /// Unlike Unity's BoxCollider2D, whose edgeRadius property sets this, this class gives the
        /// edge radius no public property.
        /// </summary>
        [SerializeField]
        internal float m_EdgeRadius;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void FitTo(Bounds spriteBounds)
        {
            m_Offset = spriteBounds.center;
            m_Size = spriteBounds.size;
        }
    }

    /// <summary>
    /// One path by default: a pentagon of radius 0.5, or the sprite's rectangle when added to an
    /// object with a sprite.
    /// </summary>
    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField]
        internal List<Vector2[]> m_Paths = new List<Vector2[]> { DefaultPentagon() };

        private static Vector2[] DefaultPentagon()
        {
            Vector2[] points = new Vector2[5];
            for (int i = 0; i < 5; i++)
            {
                float angle = Mathf.PI / 2f + i * 2f * Mathf.PI / 5f;
                points[i] = new Vector2(0.5f * Mathf.Cos(angle), 0.5f * Mathf.Sin(angle));
            }
            return points;
        }

        internal override void FitTo(Bounds spriteBounds)
        {
            Vector3 min = spriteBounds.min;
            Vector3 max = spriteBounds.max;
            m_Paths.Clear();
            m_Paths.Add(new Vector2[] { new Vector2(min.x, min.y), new Vector2(min.x, max.y), new Vector2(max.x, max.y), new Vector2(max.x, min.y) });
        }
    }
}
