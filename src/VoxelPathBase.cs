/*
 * Shared path state: settings, a pending-job count and latest job id used to drop superseded
 * searches, and the step count. The constructor reads voxelSize from TerrainManager.instance, so
 * that must exist first.
 */
using UnityEngine;
public abstract class VoxelPathBase {
    public PathSettings settings;

    public int updatesInProgress;
    public int latest_update_id;

    public int num_steps;

    protected float voxel_size;
    protected Vector3 half_voxel;

    public abstract Vector3 GetPosition(float dist, out Vector3 tangent, out Vector3 normal, out radium.IntVec3 block, out byte orientation, out bool atEnd);
    public abstract Vector3 GetStartPosition();
    public abstract Vector3 GetPosition(int step);

    public VoxelPathBase(PathSettings s) {
        settings = s;
        this.voxel_size = TerrainManager.instance.voxelSize;
        this.half_voxel = new Vector3(voxel_size*0.5f, 0, voxel_size*0.5f);
    }
}
