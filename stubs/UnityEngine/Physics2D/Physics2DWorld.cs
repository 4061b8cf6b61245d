// Stand-in for Unity's 2D physics engine (Unity engine): plain discrete steps (velocity, drag, bouncing contacts, triggers by overlap) and segment queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds every Rigidbody2D and Collider2D (scene objects and prefab assets alike: only those
    /// whose gameObject is live take part). EngineLoop calls Step after each FixedUpdate.
    /// A step: gravity and linear/angular drag change the velocities of dynamic bodies; then
    /// the bodies move in equal sub-steps short enough that a marble cannot pass through another;
    /// after each sub-step touching solid colliders are pushed apart and, when they approach, bounce
    /// (restitution = the larger bounciness of the two materials, as Unity combines them by default;
    /// no friction impulses); trigger pairs are found by overlap. Contacts and overlaps that begin or
    /// end are sent after the step, in order, as OnCollisionEnter2D/Exit2D(Collision2D) and
    /// OnTriggerEnter2D/Exit2D(Collider2D) to the scripts on both sides (the collider's object and its
    /// rigidbody's object). As in Unity: a pair needs a Rigidbody2D on one side; solid contacts need
    /// a dynamic body; a collider without a body is a wall; a disabled or destroyed collider ends its
    /// pairs (the other side gets the Exit).
    /// </summary>
    internal static class Physics2DWorld
    {
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();

        /// <summary>
        /// Longest move of a body in one sub-step, as a share of its smallest collider radius.
        /// </summary>
        private const float SubStepShare = 0.5f;
        private const int MaxSubSteps = 64;
        /// <summary>
        /// Solid colliders this close (or closer) count as touching.
        /// </summary>
        private const float ContactSlop = 0.001f;

        private static int s_NextId;

        private sealed class Pair
        {
            internal Collider2D A;
            internal Collider2D B;
            internal bool Seen;
        }

        private struct PendingEvent
        {
            internal string Message;
            internal Collider2D A;
            internal Collider2D B;
            internal bool Trigger;
            internal Vector2 Point;
            internal Vector2 Normal;
            internal Vector2 RelativeVelocity;
        }

        private static readonly Dictionary<long, Pair> s_Contacts = new Dictionary<long, Pair>();
        private static readonly Dictionary<long, Pair> s_Overlaps = new Dictionary<long, Pair>();
        private static readonly List<PendingEvent> s_Events = new List<PendingEvent>();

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
            collider.m_PhysicsId = ++s_NextId;
            Colliders.Add(collider);
        }

        internal static void Unregister(Collider2D collider)
        {
            Colliders.Remove(collider);
        }

        private static bool IsLive(Rigidbody2D body)
        {
            return body != null && body.IsAlive && body.m_GameObject.IsLiveActive;
        }

        private static bool IsLive(Collider2D collider)
        {
            if (collider == null || !collider.IsAlive || !collider.m_Enabled || !collider.m_GameObject.IsLiveActive)
            {
                return false;
            }
            Rigidbody2D body = collider.attachedRigidbody;
            return body == null || IsLive(body);
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            return ((long)a.m_PhysicsId << 32) | (uint)b.m_PhysicsId;
        }

        /// <summary>
        /// One fixed step of dt seconds (Time.fixedDeltaTime).
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> live = Colliders.FindAll(IsLive);
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in live)
            {
                bodyOf[c] = c.attachedRigidbody;
            }
            List<Rigidbody2D> bodies = Bodies.FindAll(IsLive);

            EndPairsOfGoneColliders(s_Contacts, false, live);
            EndPairsOfGoneColliders(s_Overlaps, true, live);

            float fastest = 0f;
            foreach (Rigidbody2D body in bodies)
            {
                ApplyForces(body, dt);
                if (body.m_BodyType != RigidbodyType2D.Static)
                {
                    float radius = SmallestRadius(body, live, bodyOf);
                    fastest = Mathf.Max(fastest, body.m_Velocity.magnitude * dt / (radius * SubStepShare));
                }
            }
            int steps = Mathf.Clamp(Mathf.CeilToInt(fastest), 1, MaxSubSteps);
            float h = dt / steps;

            foreach (Pair pair in s_Contacts.Values)
            {
                pair.Seen = false;
            }
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D body in bodies)
                {
                    Move(body, h);
                }
                SolveContacts(live, bodyOf);
                FindOverlaps(live, bodyOf);
            }
            List<long> ended = new List<long>();
            foreach (KeyValuePair<long, Pair> entry in s_Contacts)
            {
                if (!entry.Value.Seen)
                {
                    ended.Add(entry.Key);
                }
            }
            foreach (long key in ended)
            {
                Pair pair = s_Contacts[key];
                s_Contacts.Remove(key);
                // The Exit carries one contact at A's position with an up normal, while in Unity
                // the Collision2D of an exit has no contacts.
                Queue("OnCollisionExit2D", pair.A, pair.B, false, pair.A.transform.position, Vector2.up, Vector2.zero);
            }
            Dispatch();
        }

        private static float SmallestRadius(Rigidbody2D body, List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            float smallest = float.MaxValue;
            foreach (Collider2D c in live)
            {
                if (bodyOf[c] == body && !c.m_IsTrigger)
                {
                    WorldShape shape = WorldShape.Of(c);
                    float size = shape.IsCircle ? shape.Radius : 0.5f * Mathf.Min(shape.Max.x - shape.Min.x, shape.Max.y - shape.Min.y);
                    smallest = Mathf.Min(smallest, size);
                }
            }
            return smallest == float.MaxValue ? 0.1f : Mathf.Max(smallest, 0.02f);
        }

        private static void ApplyForces(Rigidbody2D body, float dt)
        {
            if (body.m_BodyType == RigidbodyType2D.Dynamic)
            {
                body.m_Velocity += Physics2D.gravity * body.m_GravityScale * dt;
                // Box2D's damping: v *= 1 / (1 + dt * drag).
                body.m_Velocity *= 1f / (1f + dt * body.m_Drag);
                body.m_AngularVelocity *= 1f / (1f + dt * body.m_AngularDrag);
            }
            if (body.m_BodyType == RigidbodyType2D.Static)
            {
                body.m_Velocity = Vector2.zero;
                body.m_AngularVelocity = 0f;
            }
            if ((body.m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                body.m_Velocity.x = 0f;
            }
            if ((body.m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                body.m_Velocity.y = 0f;
            }
            if ((body.m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                body.m_AngularVelocity = 0f;
            }
        }

        private static void Move(Rigidbody2D body, float h)
        {
            if (body.m_BodyType != RigidbodyType2D.Static && body.m_Velocity != Vector2.zero)
            {
                body.position = body.position + body.m_Velocity * h;
            }
            if (body.m_BodyType != RigidbodyType2D.Static && body.m_AngularVelocity != 0f)
            {
                body.rotation = body.rotation + body.m_AngularVelocity * h;
            }
        }

        private static float InverseMass(Rigidbody2D body)
        {
            return body != null && body.m_BodyType == RigidbodyType2D.Dynamic ? 1f / body.m_Mass : 0f;
        }

        private static Vector2 VelocityOf(Rigidbody2D body)
        {
            return body != null ? body.m_Velocity : Vector2.zero;
        }

        private static float Bounciness(Collider2D c)
        {
            PhysicsMaterial2D material = c.m_SharedMaterial;
            return material != null ? material.bounciness : 0f;
        }

        private static void SolveContacts(List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            List<WorldShape> shapes = live.ConvertAll(WorldShape.Of);
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                Rigidbody2D ra = bodyOf[a];
                if (a.m_IsTrigger)
                {
                    continue;
                }
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D b = live[j];
                    Rigidbody2D rb = bodyOf[b];
                    if (b.m_IsTrigger || ra == rb || (InverseMass(ra) == 0f && InverseMass(rb) == 0f) || !Near(shapes[i], shapes[j], ContactSlop))
                    {
                        continue;
                    }
                    Vector2 n, point;
                    float depth;
                    if (!WorldShape.Collide(shapes[i], shapes[j], out n, out depth, out point) || depth < -ContactSlop)
                    {
                        continue;
                    }
                    Vector2 before = VelocityOf(rb) - VelocityOf(ra);
                    float ia = InverseMass(ra);
                    float ib = InverseMass(rb);
                    if (depth > 0f)
                    {
                        Vector2 push = n * (depth / (ia + ib));
                        if (ia > 0f)
                        {
                            // Pushes here, and the impulses below, ignore freeze constraints, so a
                            // frozen axis can move for the rest of this step's sub-steps; in
                            // Unity, contacts never move a body along a frozen axis.
                            ra.position = ra.position - push * ia;
                        }
                        if (ib > 0f)
                        {
                            rb.position = rb.position + push * ib;
                        }
                        shapes[i] = WorldShape.Of(a);
                        shapes[j] = WorldShape.Of(b);
                    }
                    float approach = Vector2.Dot(before, n);
                    if (approach < 0f)
                    {
                        float e = Mathf.Max(Bounciness(a), Bounciness(b));
                        // The impulse changes linear velocity only, along the normal: unlike
                        // Unity, contacts never set a body spinning, so angular velocity changes
                        // here only through drag and constraints.
                        Vector2 impulse = n * (-(1f + e) * approach / (ia + ib));
                        if (ia > 0f)
                        {
                            ra.m_Velocity -= impulse * ia;
                        }
                        if (ib > 0f)
                        {
                            rb.m_Velocity += impulse * ib;
                        }
                    }
                    long key = Key(a, b);
                    Pair pair;
                    if (!s_Contacts.TryGetValue(key, out pair))
                    {
                        pair = new Pair { A = a, B = b };
                        s_Contacts[key] = pair;
                        Queue("OnCollisionEnter2D", a, b, false, point, n, before);
                    }
                    // A contact that lasts sends nothing between Enter and Exit; Unity also sends
                    // OnCollisionStay2D every step.
                    pair.Seen = true;
                }
            }
        }

        private static bool Near(WorldShape a, WorldShape b, float margin)
        {
            return a.Min.x <= b.Max.x + margin && b.Min.x <= a.Max.x + margin && a.Min.y <= b.Max.y + margin && b.Min.y <= a.Max.y + margin;
        }

        private static void FindOverlaps(List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            List<WorldShape> shapes = live.ConvertAll(WorldShape.Of);
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                Rigidbody2D ra = bodyOf[a];
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D b = live[j];
                    Rigidbody2D rb = bodyOf[b];
                    if (!(a.m_IsTrigger || b.m_IsTrigger) || (ra == null && rb == null) || ra == rb || !Near(shapes[i], shapes[j], 0f))
                    {
                        continue;
                    }
                    Vector2 n, point;
                    float depth;
                    if (WorldShape.Collide(shapes[i], shapes[j], out n, out depth, out point) && depth > 0f)
                    {
                        long key = Key(a, b);
                        now.Add(key);
                        if (!s_Overlaps.ContainsKey(key))
                        {
                            s_Overlaps[key] = new Pair { A = a, B = b };
                            Queue("OnTriggerEnter2D", a, b, true, point, n, Vector2.zero);
                        }
                    }
                }
            }
            List<long> ended = new List<long>();
            foreach (KeyValuePair<long, Pair> entry in s_Overlaps)
            {
                if (!now.Contains(entry.Key))
                {
                    ended.Add(entry.Key);
                }
            }
            foreach (long key in ended)
            {
                Pair pair = s_Overlaps[key];
                s_Overlaps.Remove(key);
                Queue("OnTriggerExit2D", pair.A, pair.B, true, Vector2.zero, Vector2.up, Vector2.zero);
            }
        }

        /// <summary>
        /// Pairs whose collider is no longer live (disabled, inactive, destroyed) end now.
        /// </summary>
        private static void EndPairsOfGoneColliders(Dictionary<long, Pair> pairs, bool trigger, List<Collider2D> live)
        {
            HashSet<Collider2D> alive = new HashSet<Collider2D>(live);
            List<long> ended = new List<long>();
            foreach (KeyValuePair<long, Pair> entry in pairs)
            {
                if (!alive.Contains(entry.Value.A) || !alive.Contains(entry.Value.B))
                {
                    ended.Add(entry.Key);
                }
            }
            foreach (long key in ended)
            {
                Pair pair = pairs[key];
                pairs.Remove(key);
                Queue(trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", pair.A, pair.B, trigger, Vector2.zero, Vector2.up, Vector2.zero);
            }
        }

        private static void Queue(string message, Collider2D a, Collider2D b, bool trigger, Vector2 point, Vector2 normal, Vector2 relativeVelocity)
        {
            PendingEvent e;
            e.Message = message;
            e.A = a;
            e.B = b;
            e.Trigger = trigger;
            e.Point = point;
            e.Normal = normal;
            e.RelativeVelocity = relativeVelocity;
            s_Events.Add(e);
        }

        private static void Dispatch()
        {
            List<PendingEvent> events = new List<PendingEvent>(s_Events);
            s_Events.Clear();
            foreach (PendingEvent e in events)
            {
                Rigidbody2D ra = e.A.IsAlive ? e.A.attachedRigidbody : null;
                Rigidbody2D rb = e.B.IsAlive ? e.B.attachedRigidbody : null;
                if (e.Trigger)
                {
                    Send(e.A, ra, e.Message, e.B);
                    Send(e.B, rb, e.Message, e.A);
                }
                else
                {
                    Send(e.A, ra, e.Message, MakeCollision(e.B, e.A, rb, ra, e.Point, -e.Normal, e.RelativeVelocity));
                    Send(e.B, rb, e.Message, MakeCollision(e.A, e.B, ra, rb, e.Point, e.Normal, -e.RelativeVelocity));
                }
            }
        }

        /// <summary>
        /// What the side "self" receives: collider is the other side's, the normal points at self
        /// and relativeVelocity is the other's velocity less self's, both as they were at impact.
        /// </summary>
        private static Collision2D MakeCollision(Collider2D other, Collider2D self, Rigidbody2D otherBody, Rigidbody2D selfBody, Vector2 point, Vector2 normal, Vector2 relativeVelocity)
        {
            ContactPoint2D contact = new ContactPoint2D();
            contact.point = point;
            contact.normal = normal;
            contact.relativeVelocity = relativeVelocity;
            contact.collider = other;
            contact.otherCollider = self;
            contact.rigidbody = otherBody;
            contact.otherRigidbody = selfBody;
            contact.enabled = true;
            Collision2D collision = new Collision2D();
            collision.m_Collider = other;
            collision.m_Rigidbody = otherBody;
            // Each collision carries exactly one contact, while Unity can report two points for a
            // contact, such as a box resting flat on another.
            collision.m_Contacts = new ContactPoint2D[] { contact };
            return collision;
        }

        private static void Send(Collider2D target, Rigidbody2D body, string message, object argument)
        {
            if (!target.IsAlive)
            {
                return;
            }
            Lifecycle.SendMessage(target.m_GameObject, message, argument);
            if (body != null && body.m_GameObject != target.m_GameObject)
            {
                Lifecycle.SendMessage(body.m_GameObject, message, argument);
            }
        }

        /// <summary>
        /// Every live collider on the given layers that the segment meets (triggers too while
        /// Physics2D.queriesHitTriggers), nearest first; one that holds the start is met at distance 0.
        /// </summary>
        internal static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            List<KeyValuePair<float, RaycastHit2D>> hits = new List<KeyValuePair<float, RaycastHit2D>>();
            float length = (end - start).magnitude;
            foreach (Collider2D c in Colliders.FindAll(IsLive))
            {
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0 || (c.m_IsTrigger && !Physics2D.queriesHitTriggers))
                {
                    continue;
                }
                float t;
                Vector2 normal;
                if (WorldShape.Of(c).Segment(start, end, out t, out normal))
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hit.point = start + (end - start) * t;
                    hit.centroid = hit.point;
                    hit.normal = normal;
                    hit.fraction = t;
                    hit.distance = t * length;
                    hits.Add(new KeyValuePair<float, RaycastHit2D>(t, hit));
                }
            }
            // A stable sort keeps colliders at the same distance in creation order.
            List<RaycastHit2D> sorted = new List<RaycastHit2D>();
            foreach (KeyValuePair<float, RaycastHit2D> entry in StableByDistance(hits))
            {
                sorted.Add(entry.Value);
            }
            return sorted.ToArray();
        }

        private static IEnumerable<KeyValuePair<float, RaycastHit2D>> StableByDistance(List<KeyValuePair<float, RaycastHit2D>> hits)
        {
            List<int> order = new List<int>();
            for (int i = 0; i < hits.Count; i++)
            {
                order.Add(i);
            }
            order.Sort((x, y) =>
            {
                int byDistance = hits[x].Key.CompareTo(hits[y].Key);
                return byDistance != 0 ? byDistance : x.CompareTo(y);
            });
            foreach (int i in order)
            {
                yield return hits[i];
            }
        }

        internal static void Reset()
        {
            Bodies.Clear();
            Colliders.Clear();
            s_Contacts.Clear();
            s_Overlaps.Clear();
            s_Events.Clear();
            s_NextId = 0;
        }
    }
}
