// Stand-in for UnityEngine.Rigidbody and ForceMode: a body whose velocity the fixed step integrates
// (gravity, drag, the forces added since the last step) and moves its object by.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [NonSerialized] internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        [NonSerialized] internal Vector3 acceleration, velocityChange, torque;
        [NonSerialized] internal Quaternion? pendingRotation;
        [NonSerialized] internal Vector3 stepStart, stepEnd; // where the last fixed step took the body from and to

        public Rigidbody() { all.Add(this); Simulation.Hook(); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }
        /// The most speed at which the body is pushed out of colliders it already overlaps.
        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        internal bool Live { get { return !destroyed && go != null && go.activeInHierarchy; } }
        internal bool Dynamic { get { return Live && !isKinematic && detectCollisions; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                default: velocityChange += force; break;
            }
        }

        public void AddTorque(Vector3 torque) { this.torque += torque; }
        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }

        public void MoveRotation(Quaternion rotation) { pendingRotation = rotation; }
    }
}
