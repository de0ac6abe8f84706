/*
 * Casts a voxel ray from this object along its forward axis for up to 20 units, draws it green up
 * to a hit or red at full length, and moves hitPoint to the hit or the ray's end.
 */
using UnityEngine;

public class VoxelRayCaster : MonoBehaviour {
    public TerrainManager terrain;
    public Transform hitPoint;

    // Update is called once per frame
    void Update () {
        VoxelRayCastHit hitInfo;
        Vector3 pos = transform.position;
        Vector3 fwd = transform.forward;
        float max_dist = 20f;
        bool hit = terrain.RayCast(pos, fwd, max_dist, out hitInfo);
        if (!hit) {
            Debug.DrawRay(pos, fwd * max_dist, Color.red);
            hitPoint.position = pos + fwd * max_dist;
        } else {
            Debug.DrawRay(pos, fwd * hitInfo.distance, Color.green);
            hitPoint.position = hitInfo.point;
        }

    }
}
