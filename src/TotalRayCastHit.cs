/// <summary>
/// Carries both a voxel hit and a Unity physics hit, a flag for each, a flag choosing the voxel
/// ray, and its own point and normal.
/// </summary>
public struct TotalRayCastHit
{
    public bool touchedVoxel;
    public bool touchedPhysx;
    public bool useVoxelRay;
    public UnityEngine.Vector3 point;
    public UnityEngine.Vector3 normal;
    public VoxelRayCastHit voxelHit;
    public UnityEngine.RaycastHit physxHit;
}
