// Stand-in for UnityEngine.Physics (gravity, the layer collision matrix, and the queries the game
// makes: Raycast, CapsuleCast, OverlapSphere, CheckSphere), RaycastHit, Collision and ContactPoint.
// Queries see colliders of active objects that are enabled and whose layer is in the mask; triggers too.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only point, normal, distance and collider are filled. Unity's RaycastHit also reports
    /// transform, rigidbody, triangleIndex, barycentricCoordinate and texture coordinates, which
    /// this stub does not carry.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        /// Points out of the other collider, towards the one receiving the message.
        public Vector3 normal { get; internal set; }
    }

    /// <summary>
    /// Only collider and contacts are set. Unity's Collision also gives relativeVelocity, impulse,
    /// rigidbody and gameObject, which this stub does not carry.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly bool[,] ignored = new bool[32, 32];

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }
        internal static bool Ignores(int layer1, int layer2) { return ignored[layer1 & 31, layer2 & 31]; }

        // The colliders in the mask whose world bounds pass the test.
        internal static IEnumerable<Collider> Candidates(int layerMask, Func<Bounds, bool> near)
        {
            Collider.stamp++;
            foreach (Collider c in Simulation.Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && near(c.WorldBounds())) yield return c;
        }

        static readonly Bounds everywhere = new Bounds(Vector3.zero, Vector3.one * 1e30f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(origin, origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(point1, point2, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest hit of a ray (radius 0) or swept capsule along the direction.
        static bool Sweep(Vector3 a, Vector3 b, float r, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            Vector3 lo = Vector3.Min(a, b) - a - Vector3.one * r, hi = Vector3.Max(a, b) - a + Vector3.one * r;
            Bounds area = everywhere;
            if (maxDistance < 1e6f) area.SetMinMax(Vector3.Min(a + lo, a + lo + d * maxDistance), Vector3.Max(a + hi, a + hi + d * maxDistance));
            var pieces = new List<Piece>();
            bool found = false;
            foreach (Collider c in Candidates(layerMask, bb => Piece.Reaches(a, d, maxDistance, bb.min - hi, bb.max - lo)))
            {
                pieces.Clear();
                c.AddPieces(pieces, area);
                foreach (Piece p in pieces)
                {
                    float dist; Vector3 point = a, normal;
                    bool hit = r > 0f || a != b ? p.Cast(a, b, r, d, found ? hitInfo.distance : maxDistance, out dist, out point, out normal)
                        : p.Ray(a, d, maxDistance, out dist, out normal);
                    if (r <= 0f && a == b) point = a + d * dist;
                    if (!hit || found && dist >= hitInfo.distance) continue;
                    found = true;
                    hitInfo = new RaycastHit { point = point, normal = normal, distance = dist, collider = c };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var found = new List<Collider>();
            foreach (Collider c in Overlapping(position, radius, layerMask)) found.Add(c);
            return found.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in Overlapping(position, radius, layerMask)) return true;
            return false;
        }

        static IEnumerable<Collider> Overlapping(Vector3 position, float radius, int layerMask)
        {
            var area = new Bounds(position, Vector3.one * radius * 2f);
            var pieces = new List<Piece>();
            foreach (Collider c in Candidates(layerMask, bb => bb.Intersects(area)))
            {
                pieces.Clear();
                c.AddPieces(pieces, area);
                foreach (Piece p in pieces)
                    if (p.Distance(position) <= radius) { yield return c; break; }
            }
        }
    }
}
