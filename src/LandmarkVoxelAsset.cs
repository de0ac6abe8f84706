using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// One voxel model that a landmark may use, with points of interest relative to its location.
/// </summary>
public class LandmarkVoxelAsset
{
    public TextAsset data;
    public List<IntVec3> keyPoints = new List<IntVec3>();

    public void SetByteFileResource(string path)
    {
        data = Resources.Load<TextAsset>(path);
    }
}

/// <summary>
/// A landmark of a level: the models it may use, and where the biome may put it. The depth range
/// is a fraction of the world along x (the way the ship comes in), the width range along z.
/// </summary>
public class LandmarkVoxelAssetSet
{
    public VoxelLandmark type;
    public List<LandmarkVoxelAsset> assets = new List<LandmarkVoxelAsset>();
    public LandmarkVoxelAsset asset;  // the one picked for this level
    public VoxelModel voxelModel;

    public int cutOutRadius;          // terrain cleared around it, in voxels
    public Vector2 depthMinMax;
    public Vector2 widthMinMax;
    public bool placeOnSurface = true; // else it sits at the water line
    public bool useDebugLocation;      // editor: place it near the start
    public IntVec3 offset;             // from the location to the model's origin

    public IntVec3 location;           // world voxel
    public volatile bool locationFinalized;

    public void LoadAllInFolder(string path)
    {
        foreach (TextAsset file in Resources.LoadAll<TextAsset>(path))
        {
            LandmarkVoxelAsset a = new LandmarkVoxelAsset();
            a.data = file;
            assets.Add(a);
        }
    }
}
