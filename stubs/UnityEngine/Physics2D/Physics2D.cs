// Stand-in for UnityEngine.Physics2D, PhysicsMaterial2D, Collision2D, ContactPoint2D and RaycastHit2D (Unity engine): queries go to Physics2DWorld.
namespace UnityEngine
{
    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D()
        {
            friction = 0.4f;
        }

        public float bounciness { get; set; }
        public float friction { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public bool enabled { get; internal set; }
    }

    /// <summary>
    /// What OnCollisionEnter2D receives: the other object and the contacts.
    /// </summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Rigidbody2D m_Rigidbody;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        public GameObject gameObject
        {
            get
            {
                if (m_Rigidbody != null)
                {
                    return m_Rigidbody.gameObject;
                }
                return m_Collider != null ? m_Collider.gameObject : null;
            }
        }

        public ContactPoint2D[] contacts
        {
            get { return m_Contacts; }
        }
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this has no implicit conversion to bool and no rigidbody or
    /// transform property.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
    }

    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>
        /// Every collider on the given layers that the segment crosses, nearest first.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            // Here the layer mask must be given and no minimum or maximum depth can be set, unlike
            // Unity, whose overloads default all three.
            return Physics2DWorld.LinecastAll(start, end, layerMask);
        }
    }
}
