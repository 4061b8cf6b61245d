// Stand-in for UnityEngine.Physics2D, PhysicsMaterial2D, Collision2D, ContactPoint2D and RaycastHit2D (Unity engine): queries go to Physics2DWorld.
namespace UnityEngine
{
    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D()
        {
            friction = 0.4f;
        }

        public PhysicsMaterial2D(string name) : this()
        {
            this.name = name;
        }

        public float bounciness { get; set; }
        public float friction { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public float separation { get; internal set; }
        public float normalImpulse { get; internal set; }
        public float tangentImpulse { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public bool enabled { get; internal set; }
    }

    /// <summary>
    /// What OnCollisionEnter2D receives: collider is the other object's collider,
    /// otherCollider this object's.
    /// </summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal Rigidbody2D m_Rigidbody;
        internal Rigidbody2D m_OtherRigidbody;
        internal Vector2 m_RelativeVelocity;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        internal bool m_Enabled = true;

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public Collider2D otherCollider
        {
            get { return m_OtherCollider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return m_Rigidbody; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return m_OtherRigidbody; }
        }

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

        public Transform transform
        {
            get
            {
                GameObject go = gameObject;
                return go != null ? go.transform : null;
            }
        }

        public Vector2 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
        }

        public ContactPoint2D[] contacts
        {
            get { return m_Contacts; }
        }

        public int contactCount
        {
            get { return m_Contacts.Length; }
        }

        public ContactPoint2D GetContact(int index)
        {
            return m_Contacts[index];
        }

        public int GetContacts(ContactPoint2D[] contacts)
        {
            int count = System.Math.Min(contacts.Length, m_Contacts.Length);
            System.Array.Copy(m_Contacts, contacts, count);
            return count;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }

        public Rigidbody2D rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get
            {
                Rigidbody2D body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return collider != null ? collider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            return LinecastAll(start, end, DefaultRaycastLayers);
        }

        /// <summary>
        /// Every collider on the given layers that the segment crosses, nearest first.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            return Physics2DWorld.LinecastAll(start, end, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            return Linecast(start, end, DefaultRaycastLayers);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            RaycastHit2D[] hits = LinecastAll(start, end, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
    }
}
