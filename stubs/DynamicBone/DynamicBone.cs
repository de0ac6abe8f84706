// Stands in for the DynamicBone asset's component (springy secondary motion of bones), which
// AIRagdollManager switches off and on. It moves no bones.
using UnityEngine;

public class DynamicBone : MonoBehaviour { }
