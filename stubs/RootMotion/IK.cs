// Stands in for Final IK (namespaces RootMotion and RootMotion.FinalIK): the IK component and its
// solver as SpiderLegIK uses them. The solver keeps its target position and its chain of bones and
// moves nothing: no IK is solved. Final IK's IK is abstract with one subclass per solver kind; here
// the component is concrete and holds a plain solver, so a scene can carry one.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IK : MonoBehaviour
    {
        public IKSolver solver = new IKSolver();

        public IKSolver GetIKSolver() { return solver; }
    }

    [Serializable]
    public class IKSolver
    {
        [Serializable]
        public class Point
        {
            public Transform transform;
        }

        public Vector3 IKPosition;
        public Point[] bones = new Point[0];

        public Vector3 GetIKPosition() { return IKPosition; }
        public void SetIKPosition(Vector3 position) { IKPosition = position; }
        public Point[] GetPoints() { return bones; }
    }
}
