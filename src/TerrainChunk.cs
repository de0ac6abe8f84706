/*
 * Holds one terrain chunk: its voxel array, per-voxel lighting bytes packed into a 512x512
 * texture, stacked submeshes, links to neighbor chunks, and flags for each generation stage. The
 * constructor fixes world placement, neighbor coordinates and the voxel buffer. AllocateData must
 * run next, because lighting, meshes, the surface bits and the prefab and grass lists only exist
 * after it. ResetChunk then blanks all of that for reuse without reallocating. Neighbor queries
 * treat a missing neighbor as finished, and GetChunk steps a local position across a chunk edge
 * into the adjacent chunk's coordinates.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using radium;

public class TerrainChunk {
    public object threadLock = new object();
    /// <summary>
    /// GetAllNeighborsLit holds this while it reads neighborIsLit.
    /// </summary>
    public object lightLock = new object();
    public object meshLock = new object();

	TerrainData terrainData;
	public VoxelContainer voxels;
	
	public byte[] voxelLighting;
	Texture2D lightMap;

	public TerrainMesh[] meshes;

	public bool[] submeshEmpty = new bool[TerrainData.SUBMESHES];
	/// <summary>
	/// Indexed like eightNeighbors, so entry i tells whether neighbor i is lit.
	/// </summary>
	public bool[] neighborIsLit = new bool[8];

    public bool terrainVoxelsFilled = false;
	public bool allVoxelsFilled = false;
	public bool isEmpty;
	public bool hasVines = false;
	public bool hasLighting;
	public bool hasPrefabs;
	public bool renderPrefabs;
	public List<ScatteredPrefab> scatteredPrefabs;
    public List<GrassLocation> grassLocations;
    public bool grassMeshNeedsUpdated = false;
	public bool readyToMesh;

    public IntVec3 chunkCoord;
	int submeshes;
	/// <summary>
	/// Integer division: height 128 with 4 submeshes gives 32 rows each, and rows at or past
	/// submeshes*submeshHeight belong to no submesh.
	/// </summary>
	int submeshHeight;
    float invVoxelSize;
    float voxelSize;

	//sizes:
	int width;
	int height;
	float worldWidth;
	float worldHeight;
    public Vector2 center2D;
	
	//neighbors:
	public IntVec3[] fourNeighborCoords = new IntVec3[4];	
	/// <summary>
	/// Starts at +Z and goes through +X, -Z and -X to the diagonal at -X,+Z.
	/// </summary>
	public IntVec3[] eightNeighborCoords = new IntVec3[8];	
	public TerrainChunk[] fourNeighbors = new TerrainChunk[4];
	public TerrainChunk[] eightNeighbors = new TerrainChunk[8];

	//worldspace vars:
	public string name;
	/// <summary>
	/// Offset in voxels; y is always 0 even though wsMin uses chunkCoord.y.
	/// </summary>
	public IntVec3 wsOffset;
	public Vector3 wsMin;
	public Vector3 wsMax;

	/// <summary>
	/// Identity plus a translation column that moves the chunk to wsMin.
	/// </summary>
	public Matrix4x4 matrix;
	public float distToCam;
	public int lodLevel = 0;
	
	public Material lod0Mat;
	public Material lod1Mat;


	/// <summary>
	/// Lighting level ResetChunk writes into every voxel instead of zero.
	/// </summary>
	public static byte AO_MIN_LEVEL = 20;

    public List<VoxelAssetLocation> voxelModelLocations;
    public List<IntVec3> voxelStructureOrigins;

    public bool blocksOfInterestUsed;
    /// <summary>
    /// Positions are local to this chunk, in voxels.
    /// </summary>
    public List<IntVec3> blocksOfInterest;

	public TerrainChunk(IntVec3 in_chunk_coord, TerrainData in_terrain)
    {
		terrainData = in_terrain;
		name = in_chunk_coord.ToString();
		
		// Each chunk copies the shared materials so that setting its own light texture does not
		// change other chunks.
		lod0Mat = new Material(terrainData.lod0Material);
		lod1Mat = new Material(terrainData.lod1Material);

		width = terrainData.chunkWidth;
		height = terrainData.chunkHeight;
		submeshes = TerrainData.SUBMESHES;
		submeshHeight = height / submeshes;

        voxelSize = terrainData.voxelSize;
        invVoxelSize = 1.0f / terrainData.voxelSize;

		worldWidth = terrainData.voxelSize * terrainData.chunkWidth;
		worldHeight = terrainData.voxelSize * terrainData.chunkHeight;
        voxels = new VoxelContainer(terrainData.chunkWidth, terrainData.chunkHeight, terrainData.voxelSize);
		
		chunkCoord = in_chunk_coord;
		// w is 1 so the same vector can serve as the matrix's translation column.
		Vector4 coord = new Vector4(
		                            chunkCoord.x * worldWidth, 
		                            chunkCoord.y * worldHeight, 
		                            chunkCoord.z * worldWidth,
                                    1f);
		
		wsMin = coord;
		wsMax = wsMin + terrainData.chunkSize;
        center2D = new Vector2(wsMin.x + terrainData.chunkSize.x * 0.5f, wsMin.z + terrainData.chunkSize.z * 0.5f);

		matrix = Matrix4x4.identity;
		matrix.SetColumn(3, coord);
		
		// For chunkCoord (2,0,-1) and chunkWidth 32 this is (64,0,-32).
		wsOffset = new IntVec3(chunkCoord.x * terrainData.chunkWidth, 0, chunkCoord.z * terrainData.chunkWidth);

		fourNeighborCoords[0] = chunkCoord + new IntVec3(0, 0, 1);
		fourNeighborCoords[1] = chunkCoord + new IntVec3(1, 0, 0);
		fourNeighborCoords[2] = chunkCoord + new IntVec3(0, 0,-1);
		fourNeighborCoords[3] = chunkCoord + new IntVec3(-1, 0, 0);

		eightNeighborCoords[0] = chunkCoord + new IntVec3( 0, 0, 1);
		eightNeighborCoords[1] = chunkCoord + new IntVec3( 1, 0, 1);
		eightNeighborCoords[2] = chunkCoord + new IntVec3( 1, 0, 0);
		eightNeighborCoords[3] = chunkCoord + new IntVec3( 1, 0,-1);
		eightNeighborCoords[4] = chunkCoord + new IntVec3( 0, 0,-1);
		eightNeighborCoords[5] = chunkCoord + new IntVec3(-1, 0,-1);
		eightNeighborCoords[6] = chunkCoord + new IntVec3(-1, 0, 0);
		eightNeighborCoords[7] = chunkCoord + new IntVec3(-1, 0, 1);

		// Allocated here rather than in AllocateData, so voxel data exists before any rendering
		// data.
		voxels.rawVoxels = new byte[voxels.numVoxels];
        voxelModelLocations = new List<VoxelAssetLocation>(10);
        voxelStructureOrigins = new List<IntVec3>(50);
        blocksOfInterest = new List<IntVec3>();
	}

	/***********
	 * General Functions
	 * *********/

	public void AllocateData()
    {
		bool generateMipMaps	= false;
		int tex_size			= 512;
		// Alpha8 stores one byte per texel, so the 262144 texels match voxelLighting only when
		// width*height*width is 512*512, such as 32 by 256 by 32.
		lightMap = new Texture2D(tex_size, tex_size, TextureFormat.Alpha8, generateMipMaps);
		// Point filtering and clamping keep one voxel's light from blending into a neighbor tile
		// in the packed layout.
		lightMap.filterMode		= FilterMode.Point;
		lightMap.wrapMode		= TextureWrapMode.Clamp;

		lod0Mat.SetTexture("_Volume", lightMap);
		lod1Mat.SetTexture("_Volume", lightMap);

		// The second LOD material is tinted with the current fog color.
		lod1Mat.SetColor("_Color", RenderSettings.fogColor);
		
		voxelLighting = new byte[width * height * width];
        voxels.onSurface = new System.Collections.BitArray(voxels.numVoxels);

		meshes = new TerrainMesh[submeshes];
		for (int i = 0; i < submeshes; i++)
        {
			int y_start = (i * submeshHeight);
			// Every submesh shares this chunk's voxel container and covers submeshHeight rows
			// starting at y_start.
			meshes[i] = new TerrainMesh(this, terrainData.chunkWidth, submeshHeight, y_start, terrainData.voxelSize, voxels);
		}

		scatteredPrefabs = new List<ScatteredPrefab>(30);
        grassLocations = new List<GrassLocation>(300);
	}

    public void ResetChunk()
    {
        terrainVoxelsFilled = false;
        allVoxelsFilled = false;
        isEmpty = false;
        hasVines = false;
        hasLighting = false;
        hasPrefabs = false;
        renderPrefabs = false;

        scatteredPrefabs.Clear();
        grassLocations.Clear();
        grassMeshNeedsUpdated = true;
        readyToMesh = false;

        for (int k = 0; k < TerrainData.SUBMESHES; k++)
        {
            submeshEmpty[k] = false;
        }

        for(int i = 0; i < 8; i++)
        {
            neighborIsLit[i] = false;
        }

        // Light starts at AO_MIN_LEVEL, not zero, for a reused chunk.
        for (int k = 0; k < width * height * width; k++)
        {
            voxelLighting[k] = AO_MIN_LEVEL;
        }
        for (int i = 0; i < voxels.rawVoxels.Length; i++)
        {
            voxels.rawVoxels[i] = 0;
        }

        blocksOfInterestUsed = false;
        blocksOfInterest.Clear();

        voxels.onSurface.SetAll(false);
        voxels.surfaceStateInitialized = false;
        voxelModelLocations.Clear();
        voxelStructureOrigins.Clear();
    }

	public void UpdateLightTexture()
    {
		// Copies the lighting bytes into the texture and uploads them with Apply; the byte layout
		// is the one PosToLightingIdx defines.
		lightMap.LoadRawTextureData(voxelLighting);
		lightMap.Apply();
	}
			
	public void SetPrefabsActive(bool visible)
    {
        // Skips the loop when visibility is unchanged, so calling this each frame is cheap.
        if (visible != renderPrefabs)
        {
            renderPrefabs = visible;
            for (int i = 0; i < scatteredPrefabs.Count; i++)
            {
                scatteredPrefabs[i].gameObject.SetActive(visible);
            }
        }
	}

    public void RemovePrefab(ScatteredPrefab item)
    {
        scatteredPrefabs.Remove(item);
    }

	public bool NeighborTerrainFilled()
    {
		for (int i = 0; i < 8; i++)
        {
			// A null neighbor counts as filled, so an edge chunk with no neighbors returns true.
			if (eightNeighbors[i] != null)
            {
				if (!eightNeighbors[i].terrainVoxelsFilled)
                {
					return false;
				}
			}
		}
		return true;
	}

	public bool NeighborScatteringDone() {
		for (int i = 0; i < 8; i++) {
			if (eightNeighbors [i] != null) {
				// Same rule as NeighborTerrainFilled, but waits for allVoxelsFilled.
				if (!eightNeighbors [i].allVoxelsFilled) {
					return false;
				}
			}
		}
		return true;
	}

	public bool GetAllNeighborsLit()
    {
        lock(lightLock)
        { 
		    for (int i = 0; i < 8; i++)
            {
			    if (eightNeighbors [i] != null)
                {
				    // Only existing neighbors are checked; a null slot is ignored.
				    if (!neighborIsLit[i])
                    {
					    return false;
				    }
			    }
		    }
        }
		return true;
	}
	
    /************
     * Transformations
     * ***************/

    // Local Voxel to World Voxel
    public IntVec3 VoxelToWorldVoxel(IntVec3 p)
    {
        return wsOffset + p;
    }

    public Vector3 VoxelToWorldSpace(IntVec3 p)
    {
        return wsMin + p.AsVector3() * voxelSize;
    }

    public Vector3 VoxelToWorldSpaceCenter(IntVec3 p)
    {
        // Adds halfVoxel to reach the voxel's center rather than its minimum corner.
        return wsMin + p.AsVector3() * voxelSize + terrainData.halfVoxel;
    }

    public IntVec3 WorldSpaceToLocalVoxel(Vector3 ws_pos)
    {
        // Flooring keeps negative offsets correct: voxel size 0.5 and offset (1.2,-0.1,0) give
        // (2,-1,0); the result is not clamped to the chunk.
        Vector3 v = ws_pos - wsMin;
        return new IntVec3(
            Mathf.FloorToInt(v.x * invVoxelSize),
            Mathf.FloorToInt(v.y * invVoxelSize),
            Mathf.FloorToInt(v.z * invVoxelSize));
    }

    public static int PosToLightingIdx(IntVec3 pos)
    {
        // Each y layer is a 32 by 32 tile in a 16-tile-wide grid: pos (5,20,7) gives in_x 4*32+5 =
        // 133, in_z 1*32+7 = 39, index 133+39*512 = 20101. Indices stay distinct and in range only
        // for x and z in 0..31 and y in 0..255.
        int in_x = pos.y % 16 * 32;
        int in_z = pos.y / 16 * 32;

        in_x += pos.x;
        in_z += pos.z;

        int idx = in_x + in_z * 512;
        return idx;
    }

    /// <summary>
    /// Same layout as the static overload, taking separate coordinates.
    /// </summary>
    public int PosToLightingIdx(int in_x, int in_y, int in_z)
    {
        int lx = in_y % 16 * 32 + in_x;
        int ly = in_y / 16 * 32 + in_z;

        int idx = lx + ly * 512;
        return idx;
    }
	
	public float GetLightValue(IntVec3 vox)
    {
		// Clamping returns the nearest edge voxel's light for positions outside the chunk, such as
		// x = -3 reading x = 0.
		vox.x = vox.x < 0 ? 0: (vox.x >= width ? width - 1 : vox.x);
		vox.y = vox.y < 0 ? 0: (vox.y >= height ? height - 1 : vox.y);
		vox.z = vox.z < 0 ? 0: (vox.z >= width ? width - 1: vox.z);
		int lighting_idx = PosToLightingIdx(vox);
		return voxelLighting[lighting_idx];
	}

    public void GenerateGrassPositions(float num_sets, int seed, float voxelSize)
    {
        grassLocations.Clear();
        // The same seed always yields the same grass layout.
        System.Random rnd = new System.Random(seed);

        const int rnd_idx_range = 100;
        // A 100-entry table walked with a wrapping index, so the skip pattern repeats every 100
        // voxels.
        int[] rndValues = new int[rnd_idx_range];
        for (int i = 0; i < rnd_idx_range; i++)
        {
            rndValues[i] = rnd.Next(0, 100);
        }

        Vector3 v_offset = new Vector3(voxelSize * 0.5f, voxelSize, voxelSize * 0.5f);
        Vector3 pos = wsMin + v_offset;

        Vector3 lpos = new Vector3();
        IntVec3 lvox = new IntVec3();

        int idx = 0;
        float val;
        int vidx = 0;
        byte vox;
        GrassLocation loca = new GrassLocation();

        for (lpos.z = 0, lvox.z = 0; lpos.z < width; lpos.z++, lvox.z++)
        {
            for (lpos.y = 0, lvox.y = 0; lpos.y < height; lpos.y++, lvox.y++)
            {
                // vidx advances in the loop header, so continue still keeps it in step with
                // rawVoxels.
                for (lpos.x = 0, lvox.x = 0; lpos.x < width; lpos.x++, lvox.x++, vidx++)
                {
                    idx = (idx + 1) % rnd_idx_range;
                    // Only table values 80..99 pass, about one in five voxels.
                    if (rndValues[idx] < 80)
                        continue;

                    vox = voxels.rawVoxels[vidx];
                    if (!Vox.grass[vox])
                        continue;

                    // The next table entry sets the rotation (0..356.4 degrees) and the model
                    // choice, the one after sets rotX (0..34.65).
                    val = rndValues[(idx + 1) % rnd_idx_range] * 0.01f;

                    // pos is raised one voxel and centered in x and z, placing grass on the
                    // voxel's top face.
                    loca.pos = pos + lpos * voxelSize;
                    loca.rot = val * 360f;
                    loca.rotX = rndValues[(idx + 2) % rnd_idx_range] * 0.01f * 35f;
                    // Convert.ToByte rounds, so with num_sets 4 a val of 0.99 gives 2.97 and model
                    // 3; a product that rounds below zero throws OverflowException.
                    loca.model = System.Convert.ToByte(val * (num_sets - 1));
                    // Reads light from the voxel above, where the grass sits.
                    loca.lightIdx = PosToLightingIdx(lvox.x, lvox.y + 1, lvox.z);

                    grassLocations.Add(loca);
                }
            }
        }

        grassMeshNeedsUpdated = true;
    }

    public TerrainChunk GetChunk(ref IntVec3 pos, Neighbor n)
    {
        TerrainChunk src = this;
        // y is clamped into 0..height-1 through the ref even when the chunk does not change.
        pos.y = pos.y < 0 ? 0 : pos.y;
        pos.y = pos.y >= height ? height - 1 : pos.y;

        switch (n)
        {
            case Neighbor.NEG_X:
                if (pos.x >= 0)
                {
                    return src;
                }
                // Handles a single-chunk step: with width 32, x = -1 becomes 31 in the -X
                // neighbor, but x = -40 would become -8; the returned neighbor can be null.
                pos.x = width + (0 + pos.x);
                return src.fourNeighbors[3];
            case Neighbor.POS_X:
                if (pos.x < width)
                {
                    return src;
                }
                pos.x = pos.x - width;
                return src.fourNeighbors[1];
            case Neighbor.NEG_Z:
                if (pos.z >= 0)
                {
                    return src;
                }
                pos.z = width + (0 + pos.z);
                return src.fourNeighbors[2];
            case Neighbor.POS_Z:
                if (pos.z < width)
                {
                    return src;
                }
                pos.z = pos.z - width;
                return src.fourNeighbors[0];
        }

        // Neighbor values not listed fall through and return this chunk.
        return src;
    }
}
