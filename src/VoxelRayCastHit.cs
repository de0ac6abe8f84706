/// <summary>
/// Describes a voxel ray hit by its distance, point, normal, integer voxel position and material
/// id.
/// </summary>
public struct VoxelRayCastHit
{
    public float distance;
    public UnityEngine.Vector3 point;
    public UnityEngine.Vector3 normal;
    public radium.IntVec3 voxelPosition;
    public int material;
}
