// Stand-in for Unity's 2D physics engine (Unity engine): the bodies and colliders in play; the simulation step is still empty.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds every Rigidbody2D and Collider2D (scene objects and prefab assets alike: a step should
    /// take only those whose gameObject.IsLiveActive). EngineLoop calls Step after each FixedUpdate,
    /// before AfterFixedStep. For now nothing moves and queries find nothing; this is the place for
    /// the simulation (velocity with drag, contacts and bounces raising OnCollisionEnter2D through
    /// GameObject.SendMessage, trigger enter/exit by overlap) and for LinecastAll.
    /// </summary>
    internal static class Physics2DWorld
    {
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();

        internal static void Register(Rigidbody2D body)
        {
            Bodies.Add(body);
        }

        internal static void Unregister(Rigidbody2D body)
        {
            Bodies.Remove(body);
        }

        internal static void Register(Collider2D collider)
        {
            Colliders.Add(collider);
        }

        internal static void Unregister(Collider2D collider)
        {
            Colliders.Remove(collider);
        }

        /// <summary>
        /// One fixed step of dt seconds (Time.fixedDeltaTime); no simulation yet.
        /// </summary>
        internal static void Step(float dt)
        {
        }

        internal static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            return new RaycastHit2D[0];
        }

        internal static void Reset()
        {
            Bodies.Clear();
            Colliders.Clear();
        }
    }
}
