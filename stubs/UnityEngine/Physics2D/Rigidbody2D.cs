// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a body that Physics2DWorld moves (velocity, drag, forces, mass).
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum CollisionDetectionMode2D
    {
        None = 0,
        Discrete = 0,
        Continuous = 1
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField]
        internal Vector2 m_Velocity;
        [SerializeField]
        internal float m_AngularVelocity;
        [SerializeField]
        internal float m_Mass = 1f;
        [SerializeField]
        internal float m_Drag;
        [SerializeField]
        internal float m_AngularDrag = 0.05f;
        [SerializeField]
        internal float m_GravityScale = 1f;
        [SerializeField]
        internal RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField]
        internal RigidbodyConstraints2D m_Constraints;
        [SerializeField]
        internal CollisionDetectionMode2D m_CollisionDetectionMode;

        internal override void OnAddedInternal()
        {
            Physics2DWorld.Register(this);
        }

        internal override void OnRemovedInternal()
        {
            Physics2DWorld.Unregister(this);
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value < 0.0001f ? 0.0001f : value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value < 0f ? 0f : value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value < 0f ? 0f : value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                m_Constraints = value
                    ? m_Constraints | RigidbodyConstraints2D.FreezeRotation
                    : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation;
            }
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get { return m_CollisionDetectionMode; }
            set { m_CollisionDetectionMode = value; }
        }

        public Vector2 position
        {
            // Reads and writes the transform directly, so a new position shows in
            // transform.position at once; in Unity, setting Rigidbody2D.position moves the body,
            // and the transform follows only after the next physics step.
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Degrees about Z.
        /// </summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }
    }
}
