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

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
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
        [SerializeField]
        internal bool m_Simulated = true;
        [SerializeField]
        internal PhysicsMaterial2D m_SharedMaterial;

        /// <summary>
        /// Forces and torque added since the last physics step (applied and cleared by it).
        /// </summary>
        internal Vector2 m_PendingForce;
        internal float m_PendingTorque;
        internal bool m_Sleeping;
        internal bool m_HasMovePosition;
        internal Vector2 m_MovePosition;
        internal bool m_HasMoveRotation;
        internal float m_MoveRotation;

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
            set { m_Velocity = value; m_Sleeping = false; }
        }

        public float angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; m_Sleeping = false; }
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

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set { m_BodyType = value; }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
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

        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        public Vector2 position
        {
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

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        /// <summary>
        /// An impulse changes the velocity at once; a force waits for the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m_Mass;
            }
            else
            {
                m_PendingForce += force;
            }
            m_Sleeping = false;
        }

        public void AddTorque(float torque)
        {
            AddTorque(torque, ForceMode2D.Force);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                m_AngularVelocity += torque / m_Mass * Mathf.Rad2Deg;
            }
            else
            {
                m_PendingTorque += torque;
            }
            m_Sleeping = false;
        }

        /// <summary>
        /// Taken by the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            m_HasMovePosition = true;
            m_MovePosition = position;
        }

        public void MoveRotation(float angle)
        {
            m_HasMoveRotation = true;
            m_MoveRotation = angle;
        }

        public void Sleep()
        {
            m_Sleeping = true;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        public bool IsSleeping()
        {
            return m_Sleeping;
        }

        public bool IsAwake()
        {
            return !m_Sleeping;
        }
    }
}
