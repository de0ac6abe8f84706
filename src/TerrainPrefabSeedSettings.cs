using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// How one kind of prefab is seeded into chunks: how likely a chunk gets it and how many, and,
/// unless it may go anywhere, the voxels it stands on (height band, materials, faces) and the box
/// of air it needs, in voxels from the open voxel beside the face it sits on (bounds inclusive).
/// </summary>
public class TerrainPrefabSeedSettings
{
    public GameObject prefab;
    public int chanceInChunkPerThousand;
    public IntVec2 numPerChunk;         // least and most per chunk, both included
    public bool spawnAnywhere;          // placed at the chunk's origin, no spot search
    public bool foodSeed;               // counts toward the free food after many misses
    public Vector2 heightRange;         // chunk voxel y of the voxel it sits on, min and max
    public BlockList foundOn = new BlockList();
    public Orientation orientation = Orientation.ONTOP;
    public bool manualMinMax;           // min and max are set by hand, not from the prefab
    public IntVec3 min;
    public IntVec3 max;
    public List<Direction> directions = new List<Direction>();

    public TerrainPrefabSeedSettings(int nFoundOn)
    {
        foundOn.types = new Vox.mat[nFoundOn];
    }

    public void SetPrefab(string path)
    {
        prefab = Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// The air box from the prefab's meshes: the prefab's origin stands at the middle of the bottom
    /// of the open voxel, so a prefab without meshes needs that voxel alone.
    /// </summary>
    public void SetMinMaxBounds(float voxelsPerUnit)
    {
        if (manualMinMax || prefab == null) { return; }

        Transform root = prefab.transform;
        Vector3 lo = Vector3.zero, hi = Vector3.zero;
        foreach (MeshFilter filter in prefab.GetComponentsInChildren<MeshFilter>(true))
        {
            if (filter.sharedMesh == null) { continue; }
            Bounds b = filter.sharedMesh.bounds;
            Vector3 a = root.InverseTransformPoint(filter.transform.TransformPoint(b.min));
            Vector3 c = root.InverseTransformPoint(filter.transform.TransformPoint(b.max));
            lo = Vector3.Min(lo, Vector3.Min(a, c));
            hi = Vector3.Max(hi, Vector3.Max(a, c));
        }

        Vector3 centre = new Vector3(0.5f, 0f, 0.5f);
        lo = lo * voxelsPerUnit + centre;
        hi = hi * voxelsPerUnit + centre;
        min = new IntVec3(Mathf.FloorToInt(lo.x), Mathf.FloorToInt(lo.y), Mathf.FloorToInt(lo.z));
        max = new IntVec3(Mathf.Max(min.x, Mathf.CeilToInt(hi.x) - 1), Mathf.Max(min.y, Mathf.CeilToInt(hi.y) - 1),
                          Mathf.Max(min.z, Mathf.CeilToInt(hi.z) - 1));
    }

    /// <summary>
    /// The faces a prefab may sit on, as ScatterSets maps an orientation.
    /// </summary>
    public void SetDirectionsList()
    {
        Direction xp = new Direction(Direction.Axis.X, 1), xn = new Direction(Direction.Axis.X, -1);
        Direction yp = new Direction(Direction.Axis.Y, 1), yn = new Direction(Direction.Axis.Y, -1);
        Direction zp = new Direction(Direction.Axis.Z, 1), zn = new Direction(Direction.Axis.Z, -1);
        directions.Clear();
        if (orientation == Orientation.ANY) { directions.AddRange(new[] { xp, xn, yp, yn, zp, zn }); }
        else if (orientation == Orientation.BELOW) { directions.Add(yn); }
        else if (orientation == Orientation.ONTOP) { directions.Add(yp); }
        else if (orientation == Orientation.SIDES) { directions.AddRange(new[] { xp, xn, zp, zn }); }
    }
}
