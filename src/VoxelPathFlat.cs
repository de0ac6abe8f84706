/*
 * Holds a flat or flying route as voxel cells and turns a fractional distance along it into a
 * world position, a tangent and an always-up normal.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoxelPathFlat : VoxelPathBase {
    public radium.IntVec3 start;
    public radium.IntVec3 goal;
    public List<radium.IntVec3> steps;

    public VoxelPathFlat (PathSettings s) : base(s) {
        steps = new List<radium.IntVec3>(50);
    }

    static Vector3 up_vec = Vector3.up;

    public override Vector3 GetPosition (float dist, out Vector3 tangent, out Vector3 normal, out radium.IntVec3 block, out byte orientation, out bool atEnd) {
        // limit distance
        int num_steps = steps.Count;
        int floor_dist = Mathf.FloorToInt(dist);
        float remain_dist = dist - (float)floor_dist;
        // Example with 4 steps: dist 1.25 blends steps[1] and steps[2] at 0.25, while any dist of
        // 3 or more clamps to the last segment with remainder 1, returning steps[3] and setting
        // atEnd; fewer than two steps would index out of range.
        if (floor_dist >= num_steps - 1) {
            floor_dist = num_steps - 2;
            remain_dist = 1.0f;
            atEnd = true;
        } else
            atEnd = false;


        Vector3 p0 = steps[Mathf.Max(floor_dist - 1, 0)].AsVector3();
        Vector3 p1 = steps[floor_dist].AsVector3();
        Vector3 p2 = steps[floor_dist + 1].AsVector3();
        Vector3 p3 = steps[Mathf.Min(floor_dist + 2, num_steps - 1)].AsVector3();

        Vector3 tangent0 = ((p1 - p0) + (p2 - p1)).normalized;
        Vector3 tangent1 = ((p2 - p1) + (p3 - p2)).normalized;
        tangent = Vector3.Lerp(tangent0, tangent1, remain_dist);

        // Normal for flat surface always points up
        normal = up_vec;
        orientation = (byte)WorldHelper.Orientation.TOP;

        block = steps[floor_dist];

        // Scaling by voxel_size and adding half a voxel in x and z puts the point at the centre of
        // the cell's bottom face.
        return Vector3.Lerp(p1, p2, remain_dist) * this.voxel_size + this.half_voxel;
    }

    public override Vector3 GetStartPosition () {
        return start.AsVector3() * voxel_size + this.half_voxel;
    }

    public override Vector3 GetPosition (int step) {
        return steps[step].AsVector3() * voxel_size + this.half_voxel;
    }
}
