// Part of the stand-in for Unity's physics: the world-space shapes that colliders turn into, and the
// plain geometry on them (closest points, ray and shape casts, overlap and push-out depth).
// A piece is convex: a swept sphere (sphere or capsule), an oriented box, or one mesh triangle.
using System;

namespace UnityEngine
{
    internal struct Piece
    {
        internal const int Swept = 0, Box = 1, Tri = 2;
        internal int kind;
        internal Vector3 a, b, c;      // swept: core segment a-b; triangle: corners a, b, c
        internal float r;              // swept: radius
        internal Vector3 o, ax, ay, az, h; // box: centre, unit axes, half sizes
        internal Bounds bounds;

        internal static Piece SweptSphere(Vector3 a, Vector3 b, float r)
        {
            var p = new Piece { kind = Swept, a = a, b = b, r = r };
            p.bounds.SetMinMax(Vector3.Min(a, b) - Vector3.one * r, Vector3.Max(a, b) + Vector3.one * r);
            return p;
        }

        internal static Piece OrientedBox(Vector3 o, Vector3 ax, Vector3 ay, Vector3 az, Vector3 h)
        {
            var p = new Piece { kind = Box, o = o, ax = ax, ay = ay, az = az, h = h };
            Vector3 e = Abs(ax) * h.x + Abs(ay) * h.y + Abs(az) * h.z;
            p.bounds = new Bounds(o, e * 2f);
            return p;
        }

        internal static Piece Triangle(Vector3 a, Vector3 b, Vector3 c)
        {
            var p = new Piece { kind = Tri, a = a, b = b, c = c };
            p.bounds.SetMinMax(Vector3.Min(Vector3.Min(a, b), c), Vector3.Max(Vector3.Max(a, b), c));
            return p;
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        internal Vector3 Center { get { return kind == Swept ? (a + b) * 0.5f : kind == Box ? o : (a + b + c) / 3f; } }

        internal void Move(Vector3 d) { a += d; b += d; c += d; o += d; bounds.center += d; }

        // ---- closest points ----
        internal static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// The point of the solid piece nearest to p (p itself when inside; a triangle is a surface).
        internal Vector3 Closest(Vector3 p)
        {
            if (kind == Swept)
            {
                Vector3 q = OnSegment(p, a, b), d = p - q;
                float m = d.magnitude;
                return m <= r ? p : q + d * (r / m);
            }
            if (kind == Box)
            {
                Vector3 l = p - o;
                return o + ax * Mathf.Clamp(Vector3.Dot(l, ax), -h.x, h.x) + ay * Mathf.Clamp(Vector3.Dot(l, ay), -h.y, h.y)
                    + az * Mathf.Clamp(Vector3.Dot(l, az), -h.z, h.z);
            }
            return OnTriangle(p, a, b, c);
        }

        static Vector3 OnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            Vector3 bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            Vector3 cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
            float denom = 1f / (va + vb + vc);
            return a + ab * (vb * denom) + ac * (vc * denom);
        }

        internal float Distance(Vector3 p) { return (p - Closest(p)).magnitude; }

        // Distance is convex along a line, so a golden-section search finds its minimum.
        static float Minimize(Func<float, float> f, float lo, float hi, int iterations)
        {
            const float g = 0.618034f;
            float x1 = hi - g * (hi - lo), x2 = lo + g * (hi - lo), f1 = f(x1), f2 = f(x2);
            for (int i = 0; i < iterations; i++)
            {
                if (f1 <= f2) { hi = x2; x2 = x1; f2 = f1; x1 = hi - g * (hi - lo); f1 = f(x1); }
                else { lo = x1; x1 = x2; f1 = f2; x2 = lo + g * (hi - lo); f2 = f(x2); }
            }
            return (lo + hi) * 0.5f;
        }

        /// The least distance from the segment a-b to the piece, at a + t (b - a).
        internal float SegmentDistance(Vector3 sa, Vector3 sb, out float t)
        {
            t = 0f;
            if ((sb - sa).sqrMagnitude < 1e-10f) return Distance(sa);
            // The distance is convex along the segment: if it rises from an end, that end is nearest.
            const float e = 1e-4f;
            float d0 = Distance(sa), d1 = Distance(sb);
            if (Distance(Vector3.LerpUnclamped(sa, sb, e)) >= d0) return d0;
            if (Distance(Vector3.LerpUnclamped(sa, sb, 1f - e)) >= d1) { t = 1f; return d1; }
            Piece self = this;
            t = Minimize(x => self.Distance(Vector3.LerpUnclamped(sa, sb, x)), 0f, 1f, 16);
            float best = Distance(Vector3.LerpUnclamped(sa, sb, t));
            if (d0 < best) { best = d0; t = 0f; }
            if (d1 < best) { best = d1; t = 1f; }
            return best;
        }

        // ---- casts ----
        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out float exit, out int axis)
        {
            enter = float.NegativeInfinity; exit = float.PositiveInfinity; axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > enter) { enter = t1; axis = i; }
                if (t2 < exit) exit = t2;
            }
            return enter <= exit;
        }

        internal static bool Reaches(Vector3 origin, Vector3 d, float maxDistance, Vector3 min, Vector3 max)
        {
            return Slab(origin, d, min, max, out float enter, out float exit, out _) && exit >= 0f && enter <= maxDistance;
        }

        /// Sweeps the swept sphere (sa-sb, radius sr) along the unit direction d: the first distance at which
        /// it touches the piece. A shape that already overlaps the piece at the start does not hit it.
        internal bool Cast(Vector3 sa, Vector3 sb, float sr, Vector3 d, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f; point = normal = Vector3.zero;
            Vector3 rr = Vector3.one * sr;
            Vector3 min = bounds.min - (Vector3.Max(sa, sb) - sa) - rr, max = bounds.max - (Vector3.Min(sa, sb) - sa) + rr;
            if (!Slab(sa, d, min, max, out float s0, out float s1, out _)) return false;
            s0 = Math.Max(s0, 0f); s1 = Math.Min(s1, maxDistance);
            if (s0 > s1) return false;
            Vector3 lo = Vector3.Min(sa, sb) - rr, hi0 = Vector3.Max(sa, sb) + rr;
            bool near = bounds.min.x <= hi0.x && bounds.min.y <= hi0.y && bounds.min.z <= hi0.z && bounds.max.x >= lo.x && bounds.max.y >= lo.y && bounds.max.z >= lo.z;
            if (near && SegmentDistance(sa, sb, out _) <= sr) return false;
            // The gap shrinks convexly along d, so a secant step from the left never passes the contact,
            // and a gap that stops shrinking never closes. A segment moving along itself first touches
            // with its leading end.
            Vector3 lead = Vector3.Dot(sb - sa, d) > 0f ? sb : sa;
            bool axial = Vector3.Cross(sb - sa, d).sqrMagnitude < 1e-8f * (sb - sa).sqrMagnitude;
            Piece self = this;
            Func<float, float> at = x => (axial ? self.Distance(lead + d * x) : self.SegmentDistance(sa + d * x, sb + d * x, out _)) - sr;
            float hi = s0, gap = at(hi), step = gap;
            for (int i = 0; gap > 1e-4f; i++)
            {
                float next = hi + step;
                if (next > s1 || i == 32) return false;
                float nextGap = at(next);
                if (nextGap >= gap) return false;
                step = nextGap * (next - hi) / (gap - nextGap);
                hi = next;
                gap = nextGap;
            }
            distance = hi;
            SegmentDistance(sa + d * hi, sb + d * hi, out float t);
            Vector3 q = Vector3.LerpUnclamped(sa, sb, t) + d * hi;
            point = Closest(q);
            normal = kind == Swept && sr < 1e-4f ? point - OnSegment(point, a, b) : q - point;
            normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : -d;
            return true;
        }

        /// A ray from o along the unit direction d. Rays that start inside a solid piece do not hit it,
        /// and a triangle is hit from its front (clockwise) side only.
        internal bool Ray(Vector3 origin, Vector3 d, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (kind == Box)
            {
                Vector3 l = origin - o, lo = new Vector3(Vector3.Dot(l, ax), Vector3.Dot(l, ay), Vector3.Dot(l, az));
                Vector3 ld = new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az));
                if (!Slab(lo, ld, -h, h, out float enter, out float exit, out int axis) || enter < 0f || enter > maxDistance) return false;
                Vector3 n = axis == 0 ? ax : axis == 1 ? ay : az;
                distance = enter;
                normal = ld[axis] > 0f ? -n : n;
                return true;
            }
            if (kind == Tri)
            {
                Vector3 e1 = b - a, e2 = c - a, n = Vector3.Cross(e1, e2);
                if (Vector3.Dot(d, n) >= 0f) return false;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p), inv = 1f / det;
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) return false;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(d, q) * inv;
                if (v < 0f || u + v > 1f) return false;
                distance = Vector3.Dot(e2, q) * inv;
                normal = n.normalized;
                return distance >= 0f && distance <= maxDistance;
            }
            return Cast(origin, origin, 0f, d, maxDistance, out distance, out _, out normal);
        }

        // ---- overlap and push-out ----
        /// How deep piece A sits in piece B (negative: apart), with the unit direction n that moves A out of B
        /// and a contact point on B.
        internal static float Depth(Piece A, Piece B, out Vector3 n, out Vector3 point)
        {
            if (A.kind == Swept) return SweptDepth(A, B, out n, out point);
            if (B.kind == Swept)
            {
                float depth = SweptDepth(B, A, out n, out point);
                n = -n;
                point = B.Closest(point);
                return depth;
            }
            return Separating(A, B, out n, out point);
        }

        static float SweptDepth(Piece S, Piece B, out Vector3 n, out Vector3 point)
        {
            if (B.kind == Swept)
            {
                float t = Minimize(x => { Vector3 p = Vector3.LerpUnclamped(S.a, S.b, x); return (p - OnSegment(p, B.a, B.b)).magnitude; }, 0f, 1f, 28);
                Vector3 pa = Vector3.LerpUnclamped(S.a, S.b, t), pb = OnSegment(pa, B.a, B.b);
                n = pa - pb;
                float m = n.magnitude;
                n = m > 1e-6f ? n / m : Vector3.up;
                point = pb + n * B.r;
                return S.r + B.r - m;
            }
            float dist = B.SegmentDistance(S.a, S.b, out float ts);
            // A core through a triangle's face is inside it (the search would leave it a hair to either side).
            if (B.kind == Tri && B.Crosses(S.a, S.b)) dist = 0f;
            Vector3 q = Vector3.LerpUnclamped(S.a, S.b, ts);
            point = B.Closest(q);
            if (dist > 1e-5f) { n = (q - point) / dist; return S.r - dist; }
            // The core is inside B: the least push along B's face axes.
            float best = float.PositiveInfinity;
            n = Vector3.up;
            foreach (Vector3 u in B.FaceAxes())
            {
                float s1 = Vector3.Dot(S.a, u), s2 = Vector3.Dot(S.b, u);
                B.Project(u, out float bmin, out float bmax);
                float up = bmax - (Math.Min(s1, s2) - S.r), down = Math.Max(s1, s2) + S.r - bmin;
                if (up < best) { best = up; n = u; }
                if (down < best) { best = down; n = -u; }
            }
            return best;
        }

        // Whether the segment passes through the triangle's face.
        bool Crosses(Vector3 sa, Vector3 sb)
        {
            Vector3 n = Vector3.Cross(b - a, c - a);
            float da = Vector3.Dot(sa - a, n), db = Vector3.Dot(sb - a, n);
            if (da * db > 0f || da == db) return false;
            Vector3 p = Vector3.LerpUnclamped(sa, sb, da / (da - db));
            return (OnTriangle(p, a, b, c) - p).sqrMagnitude < 1e-10f;
        }

        Vector3[] Corners()
        {
            if (kind == Tri) return new[] { a, b, c };
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = o + ax * ((i & 1) == 0 ? -h.x : h.x) + ay * ((i & 2) == 0 ? -h.y : h.y) + az * ((i & 4) == 0 ? -h.z : h.z);
            return v;
        }

        Vector3[] FaceAxes() { return kind == Box ? new[] { ax, ay, az } : new[] { Vector3.Cross(b - a, c - a).normalized }; }
        Vector3[] Edges() { return kind == Box ? new[] { ax, ay, az } : new[] { b - a, c - b, a - c }; }

        void Project(Vector3 u, out float min, out float max)
        {
            min = float.PositiveInfinity; max = float.NegativeInfinity;
            foreach (Vector3 v in Corners()) { float p = Vector3.Dot(v, u); min = Math.Min(min, p); max = Math.Max(max, p); }
        }

        // Separating axes between two polytopes (boxes and triangles): the axis of least overlap.
        static float Separating(Piece A, Piece B, out Vector3 n, out Vector3 point)
        {
            var axes = new System.Collections.Generic.List<Vector3>(A.FaceAxes());
            axes.AddRange(B.FaceAxes());
            foreach (Vector3 ea in A.Edges())
                foreach (Vector3 eb in B.Edges())
                {
                    Vector3 x = Vector3.Cross(ea, eb);
                    if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized);
                }
            float best = float.PositiveInfinity;
            n = Vector3.up;
            foreach (Vector3 u in axes)
            {
                A.Project(u, out float amin, out float amax);
                B.Project(u, out float bmin, out float bmax);
                if (bmax - amin < best) { best = bmax - amin; n = u; }
                if (amax - bmin < best) { best = amax - bmin; n = -u; }
            }
            point = B.Closest(A.Center);
            return best;
        }
    }
}
