// Stand-in for the shape geometry of Unity's 2D physics engine (Unity engine): colliders as world circles and polygons, their overlaps and segment hits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A collider in world space at one moment: a circle (center, radius) or polygon paths (each a
    /// closed outline; a box is one path of four corners) with an extra rounding radius (a box's
    /// edgeRadius). z is ignored throughout.
    /// </summary>
    internal sealed class WorldShape
    {
        internal Collider2D Collider;
        internal bool IsCircle;
        internal Vector2 Center;
        internal float Radius;
        internal readonly List<Vector2[]> Paths = new List<Vector2[]>();
        internal Vector2 Min;
        internal Vector2 Max;

        internal static WorldShape Of(Collider2D collider)
        {
            WorldShape shape = new WorldShape();
            shape.Collider = collider;
            Transform t = collider.transform;
            CircleCollider2D circle = collider as CircleCollider2D;
            if (circle != null)
            {
                Vector3 scale = t.lossyScale;
                shape.IsCircle = true;
                shape.Center = t.TransformPoint(circle.m_Offset);
                shape.Radius = circle.m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
                shape.Min = shape.Center - new Vector2(shape.Radius, shape.Radius);
                shape.Max = shape.Center + new Vector2(shape.Radius, shape.Radius);
                return shape;
            }
            BoxCollider2D box = collider as BoxCollider2D;
            if (box != null)
            {
                Vector2 h = box.m_Size * 0.5f;
                shape.Radius = box.m_EdgeRadius;
                shape.AddPath(t, collider.m_Offset, new Vector2[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) });
            }
            PolygonCollider2D polygon = collider as PolygonCollider2D;
            if (polygon != null)
            {
                foreach (Vector2[] path in polygon.m_Paths)
                {
                    if (path.Length >= 3)
                    {
                        shape.AddPath(t, collider.m_Offset, path);
                    }
                }
            }
            shape.Bound();
            return shape;
        }

        private void AddPath(Transform t, Vector2 offset, Vector2[] local)
        {
            Vector2[] world = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                world[i] = t.TransformPoint(local[i] + offset);
            }
            Paths.Add(world);
        }

        private void Bound()
        {
            Min = new Vector2(float.MaxValue, float.MaxValue);
            Max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2[] path in Paths)
            {
                foreach (Vector2 p in path)
                {
                    Min = new Vector2(Mathf.Min(Min.x, p.x), Mathf.Min(Min.y, p.y));
                    Max = new Vector2(Mathf.Max(Max.x, p.x), Mathf.Max(Max.y, p.y));
                }
            }
            Min -= new Vector2(Radius, Radius);
            Max += new Vector2(Radius, Radius);
            Center = (Min + Max) * 0.5f;
        }

        internal bool IsEmpty
        {
            get { return !IsCircle && Paths.Count == 0; }
        }

        /// <summary>
        /// Inside a polygon outline (even-odd over the paths) or within the rounding radius of it.
        /// </summary>
        internal bool Contains(Vector2 p)
        {
            if (IsCircle)
            {
                return (p - Center).sqrMagnitude <= Radius * Radius;
            }
            if (InsidePaths(p))
            {
                return true;
            }
            return Radius > 0f && (ClosestOnOutline(p) - p).sqrMagnitude <= Radius * Radius;
        }

        private bool InsidePaths(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in Paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if ((path[i].y > p.y) != (path[j].y > p.y)
                        && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        private Vector2 ClosestOnOutline(Vector2 p)
        {
            Vector2 best = p;
            float bestDistance = float.MaxValue;
            foreach (Vector2[] path in Paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 q = ClosestOnSegment(p, path[j], path[i]);
                    float d = (q - p).sqrMagnitude;
                    if (d < bestDistance)
                    {
                        bestDistance = d;
                        best = q;
                    }
                }
            }
            return best;
        }

        private static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float length = ab.sqrMagnitude;
            float t = length > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / length) : 0f;
            return a + ab * t;
        }

        /// <summary>
        /// Whether two shapes touch or overlap: depth is how far they overlap (negative: the gap),
        /// normal points from a to b, point is where they meet. False only when no depth can be
        /// told (an empty polygon).
        /// </summary>
        internal static bool Collide(WorldShape a, WorldShape b, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up;
            depth = float.MinValue;
            point = a.Center;
            if (a.IsEmpty || b.IsEmpty)
            {
                return false;
            }
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = b.Center - a.Center;
                float distance = d.magnitude;
                normal = distance > 1e-6f ? d / distance : Vector2.up;
                depth = a.Radius + b.Radius - distance;
                point = a.Center + normal * (a.Radius - depth * 0.5f);
                return true;
            }
            if (a.IsCircle || b.IsCircle)
            {
                WorldShape circle = a.IsCircle ? a : b;
                WorldShape polygon = a.IsCircle ? b : a;
                Vector2 q = polygon.ClosestOnOutline(circle.Center);
                Vector2 v = q - circle.Center;
                float distance = v.magnitude;
                Vector2 toPolygon = distance > 1e-6f ? v / distance : (polygon.Center - circle.Center).normalized;
                if (polygon.InsidePaths(circle.Center))
                {
                    toPolygon = -toPolygon;
                    distance = -distance;
                }
                depth = circle.Radius + polygon.Radius - distance;
                normal = a.IsCircle ? toPolygon : -toPolygon;
                point = q - toPolygon * polygon.Radius;
                return true;
            }
            return CollidePolygons(a, b, out normal, out depth, out point);
        }

        /// <summary>
        /// Separating axes over every pair of paths (exact for convex paths, such as boxes).
        /// </summary>
        private static bool CollidePolygons(WorldShape a, WorldShape b, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up;
            depth = float.MinValue;
            point = (a.Center + b.Center) * 0.5f;
            foreach (Vector2[] pa in a.Paths)
            {
                foreach (Vector2[] pb in b.Paths)
                {
                    float pairDepth = float.MaxValue;
                    Vector2 pairNormal = Vector2.up;
                    // Concave paths are tested whole, so an overlap can be reported where their
                    // outlines do not touch; Unity splits such polygons into convex pieces first.
                    AxesOf(pa, pa, pb, ref pairDepth, ref pairNormal);
                    AxesOf(pb, pa, pb, ref pairDepth, ref pairNormal);
                    pairDepth += a.Radius + b.Radius;
                    if (pairDepth > depth)
                    {
                        depth = pairDepth;
                        if (Vector2.Dot(Centroid(pb) - Centroid(pa), pairNormal) < 0f)
                        {
                            pairNormal = -pairNormal;
                        }
                        normal = pairNormal;
                        // The contact point is the midpoint of the two paths' centroids, which may
                        // lie off both outlines, whereas Unity reports points on the touching
                        // surfaces.
                        point = (Centroid(pa) + Centroid(pb)) * 0.5f;
                    }
                }
            }
            return depth > float.MinValue;
        }

        private static void AxesOf(Vector2[] edges, Vector2[] pa, Vector2[] pb, ref float depth, ref Vector2 normal)
        {
            for (int i = 0, j = edges.Length - 1; i < edges.Length; j = i++)
            {
                Vector2 edge = edges[i] - edges[j];
                Vector2 axis = new Vector2(-edge.y, edge.x).normalized;
                if (axis == Vector2.zero)
                {
                    continue;
                }
                float minA, maxA, minB, maxB;
                Project(pa, axis, out minA, out maxA);
                Project(pb, axis, out minB, out maxB);
                float overlap = Mathf.Min(maxA, maxB) - Mathf.Max(minA, minB);
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = axis;
                }
            }
        }

        private static void Project(Vector2[] points, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 p in points)
            {
                float d = Vector2.Dot(p, axis);
                min = Mathf.Min(min, d);
                max = Mathf.Max(max, d);
            }
        }

        private static Vector2 Centroid(Vector2[] points)
        {
            Vector2 sum = Vector2.zero;
            foreach (Vector2 p in points)
            {
                sum += p;
            }
            return sum / points.Length;
        }

        /// <summary>
        /// Where the segment from start to end first meets the shape: t is the fraction along it
        /// (0 when start is inside, as with queries that start in colliders), normal the surface
        /// normal there.
        /// </summary>
        internal bool Segment(Vector2 start, Vector2 end, out float t, out Vector2 normal)
        {
            t = 0f;
            Vector2 d = end - start;
            normal = d.sqrMagnitude > 0f ? -d.normalized : Vector2.zero;
            if (IsEmpty)
            {
                return false;
            }
            if (Contains(start))
            {
                return true;
            }
            if (d.sqrMagnitude == 0f)
            {
                return false;
            }
            if (IsCircle)
            {
                Vector2 f = start - Center;
                float a = Vector2.Dot(d, d);
                float b = 2f * Vector2.Dot(f, d);
                float c = Vector2.Dot(f, f) - Radius * Radius;
                float discriminant = b * b - 4f * a * c;
                if (discriminant < 0f)
                {
                    return false;
                }
                t = (-b - (float)Math.Sqrt(discriminant)) / (2f * a);
                if (t < 0f || t > 1f)
                {
                    return false;
                }
                normal = (start + d * t - Center).normalized;
                return true;
            }
            // Polygon hits test the bare outline. A box's edge radius counts only when the start
            // point lies within it, whereas Unity casts against the rounded outline.
            bool found = false;
            float best = float.MaxValue;
            foreach (Vector2[] path in Paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 e = path[i] - path[j];
                    float denominator = d.x * e.y - d.y * e.x;
                    if (Math.Abs(denominator) < 1e-9f)
                    {
                        continue;
                    }
                    Vector2 w = path[j] - start;
                    float s = (w.x * e.y - w.y * e.x) / denominator;
                    float u = (w.x * d.y - w.y * d.x) / denominator;
                    if (s >= 0f && s <= 1f && u >= 0f && u <= 1f && s < best)
                    {
                        best = s;
                        found = true;
                        Vector2 n = new Vector2(-e.y, e.x).normalized;
                        normal = Vector2.Dot(n, d) > 0f ? -n : n;
                    }
                }
            }
            t = best;
            return found;
        }
    }
}
