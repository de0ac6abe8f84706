/*
 * Holds a surface-following route whose steps carry a face orientation and places each step at the
 * centre of that face in world space. orientations stores a half-voxel offset per index, in the
 * same order as the sticky search's ORIENTATIONS table, and every position query goes through
 * GetPosition(int).
 */
using System.Collections.Generic;
using UnityEngine;

public class VoxelPathSticky : VoxelPathBase
{
    public PathPointSticky start;
    public radium.IntVec3 goal;
    public List<PathPointSticky> steps;

    Vector3[] orientations = new Vector3[6];

    public VoxelPathSticky(PathSettings s) : base(s)
    {
        this.steps = new List<PathPointSticky>(50);

        // Customize half_voxel
        this.half_voxel = new Vector3(voxel_size * 0.5f, voxel_size*0.5f, voxel_size * 0.5f);

        orientations[0] = Vector3.Scale(Vector3.right, this.half_voxel);
        orientations[1] = Vector3.Scale(Vector3.left, this.half_voxel);
        orientations[2] = Vector3.Scale(Vector3.up, this.half_voxel);
        orientations[3] = Vector3.Scale(Vector3.down, this.half_voxel);
        orientations[4] = Vector3.Scale(Vector3.forward, this.half_voxel);
        orientations[5] = Vector3.Scale(Vector3.back, this.half_voxel);
    }

    public override Vector3 GetPosition(float dist, out Vector3 tangent, out Vector3 normal, out radium.IntVec3 block, out byte orientation, out bool atEnd)
    {
        // limit distance
        int num_steps = steps.Count;
        int floor_dist = Mathf.FloorToInt(dist);
        float remain_dist = dist - (float)floor_dist;
        // As in the flat path, a dist at or past the last step pins to the final segment with
        // remainder 1.
        if (floor_dist >= num_steps - 1)
        {
            floor_dist = num_steps - 2;
            remain_dist = 1.0f;
            atEnd = true;
        }
        else
            atEnd = false;


        Vector3 p0 = GetPosition(Mathf.Max(floor_dist - 1, 0));
        Vector3 p1 = GetPosition(floor_dist);
        Vector3 p2 = GetPosition(floor_dist + 1);
        Vector3 p3 = GetPosition(Mathf.Min(floor_dist + 2, num_steps - 1));

        // Tangent calulated from half-distances
        Vector3 tangent0 = ((p1 - p0) + (p2 - p1)).normalized;
        Vector3 tangent1 = ((p2 - p1) + (p3 - p2)).normalized;
        tangent = Vector3.Lerp(tangent0, tangent1, remain_dist);

        // Normals are the face offsets blended by the remainder without rescaling, so their length
        // is voxel_size / 2 at whole steps.
        Vector3 normal0 = this.orientations[(int)steps[floor_dist].orientation];
        Vector3 normal1 = this.orientations[(int)steps[floor_dist+1].orientation];
        normal = Vector3.Lerp(normal0, normal1, remain_dist);
        orientation = steps[floor_dist].orientation;

        block = steps[floor_dist].pos;

        return Vector3.Lerp(p1, p2, remain_dist);
    }

    public override Vector3 GetStartPosition()
    {
        return GetPosition(0);
    }

    public override Vector3 GetPosition(int step)
    {
        PathPointSticky p = steps[step];
        // Example with voxel_size 1: pos (2,3,4) facing index 2 gives (2,3,4) + (0.5,0.5,0.5) +
        // (0,0.5,0) = (2.5,4,4.5), the top face centre.
        return p.pos.AsVector3() * voxel_size + this.half_voxel + orientations[(int)this.steps[step].orientation];
    }
}
