// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider and
// PhysicMaterial: the shapes in the object's space, turned into world pieces for queries and contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only staticFriction is kept. Unity's PhysicMaterial also has dynamicFriction, bounciness and
    /// the combine modes, but the simulation here uses this one value for every contact, whether
    /// the bodies rest or slide.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public float staticFriction { get; set; } = 0.6f;
    }

    public abstract partial class Collider : Component
    {
        [NonSerialized] internal static readonly List<Collider> all = new List<Collider>();
        [NonSerialized] internal static int stamp;
        static Transform cachedTransform;
        static int cachedStamp = -1;
        static Matrix4x4 cachedMatrix;
        PhysicMaterial ownMaterial;

        protected Collider() { all.Add(this); Simulation.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material
        {
            get { return ownMaterial ?? (ownMaterial = new PhysicMaterial { name = "Default (Instance)" }); }
            set { ownMaterial = value; }
        }
        internal float friction { get { return ownMaterial != null ? ownMaterial.staticFriction : 0.6f; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }

        internal bool Live { get { return !destroyed && enabled && go != null && go.activeInHierarchy; } }

        // Many colliders share one object (voxel blocks): its matrix is worked out once per query.
        internal Matrix4x4 Matrix()
        {
            if (!ReferenceEquals(cachedTransform, transform) || cachedStamp != stamp)
            {
                cachedTransform = transform;
                cachedStamp = stamp;
                cachedMatrix = transform.localToWorldMatrix;
            }
            return cachedMatrix;
        }

        internal static Vector3 Axis(Matrix4x4 m, int i, out float scale)
        {
            Vector3 v = m.GetColumn(i);
            scale = v.magnitude;
            return scale > 1e-9f ? v / scale : (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
        }

        internal abstract Bounds WorldBounds();
        /// Adds the world pieces whose bounds touch the area.
        internal abstract void AddPieces(List<Piece> list, Bounds area);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        Piece Shape()
        {
            Matrix4x4 m = Matrix();
            Vector3 x = Axis(m, 0, out float sx), y = Axis(m, 1, out float sy), z = Axis(m, 2, out float sz);
            Vector3 half = new Vector3(Math.Abs(size.x) * sx, Math.Abs(size.y) * sy, Math.Abs(size.z) * sz) * 0.5f;
            return Piece.OrientedBox(m.MultiplyPoint3x4(center), x, y, z, half);
        }
        internal override Bounds WorldBounds() { return Shape().bounds; }
        internal override void AddPieces(List<Piece> list, Bounds area) { Piece p = Shape(); if (p.bounds.Intersects(area)) list.Add(p); }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        Piece Shape()
        {
            Matrix4x4 m = Matrix();
            Axis(m, 0, out float sx); Axis(m, 1, out float sy); Axis(m, 2, out float sz);
            // This SphereCollider has no center, so the sphere always sits on the object's origin.
            // Unity's SphereCollider is offset by its center property.
            Vector3 c = m.MultiplyPoint3x4(Vector3.zero);
            return Piece.SweptSphere(c, c, Math.Abs(radius) * Math.Max(sx, Math.Max(sy, sz)));
        }
        internal override Bounds WorldBounds() { return Shape().bounds; }
        internal override void AddPieces(List<Piece> list, Bounds area) { Piece p = Shape(); if (p.bounds.Intersects(area)) list.Add(p); }
    }

    /// A capsule along the object's y axis.
    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        Piece Shape()
        {
            Matrix4x4 m = Matrix();
            Axis(m, 0, out float sx); Axis(m, 2, out float sz);
            Vector3 up = Axis(m, 1, out float sy);
            float r = Math.Abs(radius) * Math.Max(sx, sz);
            float half = Math.Max(0f, Math.Abs(height) * sy * 0.5f - r);
            // There is no center or direction here: the capsule always sits on the object's origin
            // and runs along its y axis. Unity's CapsuleCollider is offset by center and can lie
            // along x, y or z.
            Vector3 c = m.MultiplyPoint3x4(Vector3.zero);
            return Piece.SweptSphere(c - up * half, c + up * half, r);
        }
        internal override Bounds WorldBounds() { return Shape().bounds; }
        internal override void AddPieces(List<Piece> list, Bounds area) { Piece p = Shape(); if (p.bounds.Intersects(area)) list.Add(p); }
    }

    /// The mesh's triangles in world space, kept until the mesh arrays or the transform change.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        [NonSerialized] Vector3[] sourceVertices, world;
        [NonSerialized] int[] sourceFirst, triangles;
        [NonSerialized] int sourceSubmeshes;
        [NonSerialized] Matrix4x4 sourceMatrix;
        [NonSerialized] Bounds worldBounds;

        void Refresh()
        {
            Mesh mesh = sharedMesh;
            if (!mesh) { world = null; sourceVertices = null; worldBounds = new Bounds(transform.position, Vector3.zero); return; }
            Matrix4x4 m = Matrix();
            int[] first = mesh.GetTriangles(0);
            if (world != null && ReferenceEquals(mesh.vertices, sourceVertices) && ReferenceEquals(first, sourceFirst)
                && mesh.subMeshCount == sourceSubmeshes && m.Equals(sourceMatrix)) return;
            sourceVertices = mesh.vertices; sourceFirst = first; sourceSubmeshes = mesh.subMeshCount; sourceMatrix = m;
            triangles = mesh.triangles;
            world = new Vector3[sourceVertices.Length];
            for (int i = 0; i < world.Length; i++) world[i] = m.MultiplyPoint3x4(sourceVertices[i]);
            if (world.Length == 0) { worldBounds = new Bounds(m.MultiplyPoint3x4(Vector3.zero), Vector3.zero); return; }
            Vector3 min = world[0], max = world[0];
            foreach (Vector3 v in world) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            worldBounds.SetMinMax(min, max);
        }

        internal override Bounds WorldBounds() { Refresh(); return worldBounds; }

        internal override void AddPieces(List<Piece> list, Bounds area)
        {
            Refresh();
            if (world == null) return;
            Vector3 lo = area.min, hi = area.max;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = world[triangles[i]], b = world[triangles[i + 1]], c = world[triangles[i + 2]];
                Vector3 min = Vector3.Min(Vector3.Min(a, b), c), max = Vector3.Max(Vector3.Max(a, b), c);
                if (min.x > hi.x || min.y > hi.y || min.z > hi.z || max.x < lo.x || max.y < lo.y || max.z < lo.z) continue;
                list.Add(Piece.Triangle(a, b, c));
            }
        }
    }
}
