// Part of the stand-in for Unity's physics: the fixed step. It integrates the non-kinematic bodies,
// moves them in small enough sub-steps, pushes them out of the colliders they overlap (taking away
// the velocity into the contact, with friction), then sends the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Simulation
    {
        class Entry { public Collider c; public Rigidbody body; public Bounds bounds; }
        class Pair { public Collider a, b; public bool trigger; public Vector3 normal, point; }

        const int MaxSubsteps = 16;
        static readonly Bounds everywhere = new Bounds(Vector3.zero, Vector3.one * 1e30f);
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

        internal static void Hook() { if (EngineHost.physicsStep == null) EngineHost.physicsStep = Step; }

        /// The colliders that take part: enabled, on active objects.
        internal static IEnumerable<Collider> Colliders()
        {
            Collider.all.RemoveAll(c => c.destroyed);
            for (int i = 0; i < Collider.all.Count; i++) if (Collider.all[i].Live) yield return Collider.all[i];
        }

        static List<Entry> Snapshot()
        {
            Collider.stamp++;
            var list = new List<Entry>();
            var bodies = new Dictionary<Transform, Rigidbody>();
            foreach (Collider c in Colliders()) list.Add(new Entry { c = c, body = BodyOf(c.transform, bodies), bounds = c.WorldBounds() });
            return list;
        }

        // attachedRigidbody, looked up once per object (voxel blocks put thousands of colliders on one).
        static Rigidbody BodyOf(Transform t, Dictionary<Transform, Rigidbody> known)
        {
            if (t == null) return null;
            if (!known.TryGetValue(t, out Rigidbody body))
            {
                body = t.GetComponent<Rigidbody>();
                known[t] = body = body ? body : BodyOf(t.parent, known);
            }
            return body;
        }

        static void Step(float dt)
        {
            Rigidbody.all.RemoveAll(b => b.destroyed);
            List<Entry> world = Snapshot();
            foreach (Rigidbody body in Rigidbody.all.ToArray())
            {
                if (!body.Live) continue;
                var solid = world.FindAll(e => ReferenceEquals(e.body, body) && !e.c.isTrigger);
                Move(body, solid, world, dt);
            }
            Contacts();
        }

        static void Move(Rigidbody body, List<Entry> solid, List<Entry> world, float dt)
        {
            Transform t = body.transform;
            if (body.pendingRotation.HasValue) { t.rotation = body.pendingRotation.Value; body.pendingRotation = null; }
            Vector3 v = body.velocity + body.velocityChange + (body.acceleration + (body.useGravity ? Physics.gravity : Vector3.zero)) * dt;
            Vector3 torque = body.torque;
            body.acceleration = body.velocityChange = body.torque = Vector3.zero;
            if (body.isKinematic) return;
            body.velocity = v * (1f / (1f + body.drag * dt));

            Vector3 w = body.angularVelocity;
            if (body.freezeRotation) w = Vector3.zero;
            else
            {
                // Unity derives the inertia tensor from the collider shapes in the body's own
                // axes, using inertiaTensor and inertiaTensorRotation. Here it is a solid box over
                // the world-aligned bounds of the body's colliders, and torque is divided per
                // world axis. A rotated or irregular body therefore turns at a different rate than
                // it would in Unity.
                Vector3 inertia = Inertia(body, solid);
                w += new Vector3(torque.x / inertia.x, torque.y / inertia.y, torque.z / inertia.z) * dt;
                w *= 1f / (1f + body.angularDrag * dt);
                if (w.magnitude > 7f) w = w.normalized * 7f; // the engine's default maxAngularVelocity
                if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
            }
            body.angularVelocity = w;

            Vector3 step = body.velocity * dt;
            if (solid.Count == 0 || !body.detectCollisions) { t.position += step; return; }
            // Sub-steps no longer than half the body's thinnest size, so it cannot pass through a wall.
            float size = float.PositiveInfinity;
            Bounds reach = solid[0].bounds;
            foreach (Entry e in solid)
            {
                Vector3 x = e.bounds.extents;
                size = Math.Min(size, Math.Max(0.02f, Math.Min(x.x, Math.Min(x.y, x.z))));
                reach.Encapsulate(e.bounds);
            }
            // the last step, if nothing has moved the body since
            Vector3 back = t.position == body.stepEnd ? body.stepStart - t.position : Vector3.zero;
            reach.Expand(2f * (step.magnitude + back.magnitude + reach.extents.magnitude + 0.1f));
            var others = world.FindAll(e => !ReferenceEquals(e.body, body) && !e.c.isTrigger && e.bounds.Intersects(reach)
                && (e.body == null || e.body.detectCollisions));
            if (back.magnitude > size) SweepBack(body, solid, others, back, size);
            body.stepStart = t.position;
            // Unity's default discrete detection moves a body once per fixed step, so a fast body
            // can pass through a thin collider. This stub splits the move into 1 to 16 sub-steps
            // and resolves overlaps after each one, so such a body stops where Unity might let it
            // through.
            int n = Mathf.Clamp(Mathf.CeilToInt(step.magnitude / size), 1, MaxSubsteps);
            for (int i = 0; i < n; i++)
            {
                t.position += step / n;
                Resolve(body, solid, others, dt, dt / n);
            }
            body.stepEnd = t.position;
        }

        // A collider may come only after a fast body has gone through it (the player's floor is rebuilt round
        // the body before each step), and the push-out would then take the body out on the far side. So the
        // last step is swept again against the colliders now in place: a body that it took deeper than its
        // sub-step into one goes back to where it met it.
        static void SweepBack(Rigidbody body, List<Entry> solid, List<Entry> others, Vector3 back, float size)
        {
            float length = back.magnitude, best = length;
            Vector3 d = back / -length, normal = Vector3.zero;
            var mine = new List<Piece>();
            var theirs = new List<Piece>();
            Collider.stamp++;
            foreach (Entry e in solid)
            {
                mine.Clear();
                e.c.AddPieces(mine, everywhere);
                foreach (Piece p in mine)
                {
                    if (p.kind != Piece.Swept) continue;
                    Bounds path = p.bounds;
                    path.Encapsulate(new Bounds(p.bounds.center + back, p.bounds.size));
                    foreach (Entry o in others)
                    {
                        if (o.body != null && o.body.Dynamic || Physics.Ignores(e.c.gameObject.layer, o.c.gameObject.layer) || !o.bounds.Intersects(path)) continue;
                        theirs.Clear();
                        o.c.AddPieces(theirs, path);
                        foreach (Piece q in theirs)
                            if (q.Cast(p.a + back, p.b + back, p.r, d, best, out float distance, out _, out Vector3 n)) { best = distance; normal = n; }
                    }
                }
            }
            if ((length - best) * -Vector3.Dot(d, normal) > size) body.transform.position += back + d * best;
        }

        static Vector3 Inertia(Rigidbody body, List<Entry> solid)
        {
            Vector3 e = Vector3.one * 0.5f;
            if (solid.Count > 0)
            {
                Bounds all = solid[0].bounds;
                foreach (Entry s in solid) all.Encapsulate(s.bounds);
                e = Vector3.Max(all.extents, Vector3.one * 0.05f);
            }
            float m = body.mass / 3f; // a solid box filling the colliders' bounds
            return new Vector3(m * (e.y * e.y + e.z * e.z), m * (e.x * e.x + e.z * e.z), m * (e.x * e.x + e.y * e.y));
        }

        static void Resolve(Rigidbody body, List<Entry> solid, List<Entry> others, float dt, float subDt)
        {
            var mine = new List<Piece>();
            var theirs = new List<Piece>();
            for (int iteration = 0; iteration < 4; iteration++)
            {
                bool pushed = false;
                foreach (Entry e in solid)
                {
                    Collider.stamp++;
                    mine.Clear();
                    e.c.AddPieces(mine, everywhere);
                    int layer = e.c.gameObject.layer;
                    Vector3 shift = Vector3.zero;
                    foreach (Piece start in mine)
                    {
                        Piece p = start;
                        p.Move(shift);
                        foreach (Entry o in others)
                        {
                            Rigidbody other = o.body != null && o.body.Dynamic ? o.body : null;
                            if (Physics.Ignores(layer, o.c.gameObject.layer) || !o.c.Live) continue;
                            if (!(other != null ? o.c.WorldBounds() : o.bounds).Intersects(p.bounds)) continue;
                            theirs.Clear();
                            o.c.AddPieces(theirs, p.bounds);
                            foreach (Piece q in theirs)
                            {
                                float depth = Piece.Depth(p, q, out Vector3 normal, out _);
                                if (depth <= 1e-6f) continue;
                                float share = other == null ? 1f : other.mass / (body.mass + other.mass);
                                Vector3 rel = body.velocity - (other != null ? other.velocity : Vector3.zero);
                                float vn = Vector3.Dot(rel, normal);
                                // Overlap made by this sub-step's approach goes at once, older overlap at maxDepenetrationVelocity.
                                float push = Math.Min(depth, Math.Max(0f, -vn) * subDt + body.maxDepenetrationVelocity * dt);
                                Vector3 delta = normal * (push * share);
                                body.transform.position += delta;
                                p.Move(delta);
                                shift += delta;
                                if (other != null) other.transform.position -= normal * (push * (1f - share));
                                Collider.stamp++;
                                if (vn < 0f)
                                {
                                    Vector3 tangent = rel - normal * vn;
                                    // Both colliders' staticFriction values are averaged into one
                                    // Coulomb limit, and that limit is used even while sliding.
                                    // Unity's default Average combine also averages, but it
                                    // switches to dynamicFriction once the surfaces slide, and it
                                    // also applies bounciness.
                                    float mu = (e.c.friction + o.c.friction) * 0.5f, tm = tangent.magnitude;
                                    Vector3 change = -normal * vn - (tm > 1e-9f ? tangent * Math.Min(1f, mu * -vn / tm) : Vector3.zero);
                                    body.velocity += change * share;
                                    if (other != null) other.velocity -= change * (1f - share);
                                }
                                pushed = true;
                            }
                        }
                    }
                }
                if (!pushed) break;
            }
        }

        static long Key(Collider x, Collider y)
        {
            int i = x.GetInstanceID(), j = y.GetInstanceID();
            return i < j ? ((long)i << 32) | (uint)j : ((long)j << 32) | (uint)i;
        }

        // Pairs with a body on at least one side: overlapping with a trigger, or touching where one side is
        // a non-kinematic body.
        static void Contacts()
        {
            List<Entry> world = Snapshot();
            var now = new Dictionary<long, Pair>();
            var mine = new List<Piece>();
            var theirs = new List<Piece>();
            foreach (Entry e in world)
            {
                Rigidbody body = e.body;
                if (body == null || !body.detectCollisions) continue;
                Bounds near = e.bounds;
                near.Expand(0.02f);
                foreach (Entry o in world)
                {
                    if (ReferenceEquals(o.body, body) || o.body != null && !o.body.detectCollisions || !near.Intersects(o.bounds)) continue;
                    bool trigger = e.c.isTrigger || o.c.isTrigger;
                    if (!trigger && body.isKinematic && (o.body == null || o.body.isKinematic)) continue;
                    if (Physics.Ignores(e.c.gameObject.layer, o.c.gameObject.layer)) continue;
                    long key = Key(e.c, o.c);
                    if (now.ContainsKey(key)) continue;
                    Bounds far = o.bounds;
                    far.Expand(0.02f);
                    mine.Clear(); theirs.Clear();
                    e.c.AddPieces(mine, far);
                    o.c.AddPieces(theirs, near);
                    float best = float.NegativeInfinity;
                    Vector3 normal = Vector3.up, point = Vector3.zero;
                    foreach (Piece p in mine)
                        foreach (Piece q in theirs)
                        {
                            float depth = Piece.Depth(p, q, out Vector3 n, out Vector3 at);
                            if (depth > best) { best = depth; normal = n; point = at; }
                        }
                    if (best < (trigger ? 0f : -0.01f)) continue;
                    now[key] = new Pair { a = e.c, b = o.c, trigger = trigger, normal = normal, point = point };
                }
            }
            Dictionary<long, Pair> before = touching;
            touching = now;
            foreach (bool triggers in new[] { true, false })
            {
                foreach (var pair in now)
                    if (pair.Value.trigger == triggers) Send(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
                foreach (var pair in before)
                    if (pair.Value.trigger == triggers && !now.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
            }
        }

        // Both sides hear of it, on the collider's object and on its body's object.
        static void Send(Pair p, string phase)
        {
            if (!p.a.Live || !p.b.Live) return;
            if (p.trigger)
            {
                Deliver(p.a, "OnTrigger" + phase, p.b);
                Deliver(p.b, "OnTrigger" + phase, p.a);
                return;
            }
            // Each side gets a single contact point at the deepest overlap found between the
            // pieces, with the normal flipped for the second side. Unity can report several
            // contact points per collision.
            Deliver(p.a, "OnCollision" + phase, new Collision { collider = p.b, contacts = new[] { new ContactPoint { point = p.point, normal = p.normal } } });
            Deliver(p.b, "OnCollision" + phase, new Collision { collider = p.a, contacts = new[] { new ContactPoint { point = p.point, normal = -p.normal } } });
        }

        static void Deliver(Collider c, string message, object value)
        {
            if (!c.Live) return;
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            Engine.Message(targets, message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
