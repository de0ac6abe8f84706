/*
 * Builds, streams and queries a voxel terrain made of a fixed grid of chunks. Awake sizes the
 * world from TerrainData, picks a biome and seeds randomness. It then starts worker threads that
 * pass each chunk along a chain of locked lists: terrain filling, neighbour-aware post-generation,
 * final generators, meshing, then lighting. Update on Unity's main thread drains the upload queues
 * a few items per frame, marks chunks active, picks each chunk's LOD from camera distance and
 * draws its submeshes with Graphics.DrawMesh. Block queries, voxel ray walks and edits convert
 * between world space, world voxels and chunk-local voxels, and edits are queued on a
 * TerrainModifier rather than applied in place.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using radium;
using System.Linq;
using System;
using LibNoise.Generator;
using LibNoise;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// There is one instance per scene, published through the static instance field in Awake. The lists
/// shared between the main thread and the workers are guarded by locking on the list object itself.
/// </summary>
public class TerrainManager : MonoBehaviour
{
    /// <summary>
    /// Callbacks registered through AddCallbackChunkDone are invoked on the main thread for every
    /// mesh upload, so a chunk that is re-meshed fires them again.
    /// </summary>
    public delegate void OnChunkDoneEvent(TerrainChunk chunk);//determines how we request a chunk finished callback
    /// <summary>
    /// Fired once, from UpdateChunkActivation, in the first frame that chunks_active holds at least
    /// data.numChunks entries.
    /// </summary>
    public delegate void OnTerrainDoneEvent(); //determines that we've finsihed all chunks

    //singleton
    public static TerrainManager instance;

    //biome type
    public BiomeEnum biome;

    //scatter composition data
    public ScatterSets assets;

    //settings
    public float waterLevel = 10;
    public float lodDistance = 350;
    public float lod1AmbientMix = 0.4f;
    public float prefabRenderDistance = 150;
    /// <summary>
    /// Set in Awake to waterLevel / voxelSize, truncated to an int, so any inspector value is
    /// overwritten.
    /// </summary>
    public int waterBlockLevel;
    /// <summary>
    /// Awake writes this inspector value into new save data and then replaces it with a random one,
    /// unless it is running in the editor with useRandomSeed off. The mesher threads pass the final
    /// value to grass placement.
    /// </summary>
    public int seed = 1000;
    public bool useRandomSeed = true;
    public bool drawCollision = false;

    //misc WORLD info
    [HideInInspector]
    public int chunksAlongX;
    [HideInInspector]
    public int chunksAlongY;
    [HideInInspector]
    public int chunksAlongZ;
    [HideInInspector]
    public float voxelSize;
    [HideInInspector]
    public IntVec3 worldExtents;
    [HideInInspector]
    public Vector3 wsWorldExtents;

    /// <summary>
    /// The six unit steps along each axis, positive then negative, paired by axis.
    /// </summary>
    public static readonly IntVec3[] CARDINAL = new IntVec3[]
    {
        new IntVec3(1,0,0),
        new IntVec3(-1,0,0),
        new IntVec3(0,1,0),
        new IntVec3(0,-1,0),
        new IntVec3(0,0,1),
        new IntVec3(0,0,-1)
    };

    //LISTS
    Queue<IntVec3> chunks_to_fill; //chunks still needing to be generated

    List<TerrainChunk> chunks_to_scatter; //synch list chunks needing scattering of foliage and enemies
    List<TerrainChunk> chunks_after_scatter;  //chunks waiting for all their neighbors to finish post generation before meshing

    /// <summary>
    /// A linked list so EnqueueMeshUpdate can put high-priority updates at the front; mesher
    /// threads only ever take from the front.
    /// </summary>
    public LinkedList<MeshUpdate> meshes_to_update; //meshes to update
    /// <summary>
    /// An update is added here when a mesher takes it and removed by the main thread when it is
    /// uploaded. A mesher only takes the head of meshes_to_update if this list does not contain it.
    /// </summary>
    public List<MeshUpdate> meshes_being_updated;   //track which meshes are being worked on

    public List<TerrainChunk> chunks_waiting_to_light; //synch list chunks waiting to be lit
    public List<TerrainChunk> chunks_being_lit; //synch list chunks being lit

    Queue<MeshUpdate> meshes_to_upload; //queue of meshes to upload to unity

    public Queue<TerrainChunk> lighting_to_upload; //queue of chunks with updated lighting to upload to the GPU

    public List<TerrainChunk> visibleChunks; //list visible chunks to render
    /// <summary>
    /// Maps chunk coordinate to chunk and is filled on the main thread as each mesh upload lands.
    /// Its count is what signals that the whole terrain is done.
    /// </summary>
    public Dictionary<IntVec3, TerrainChunk> chunks_active; //active chunks

    //data
    [HideInInspector]
    public TerrainData data;

    //cache components
    Camera mainCam;
    public VoxelPathfinder pathfinder;
    public TerrainCollision collision;
    TerrainModifier terrainModifier;
    TerrainLightManager terrain_lights;
    public TerrainPrefabManager prefabManager;
    VineGenerator vines;

    [HideInInspector]
    public Biome currentBiome;

    //other objects
    HeatManager heatManager;

    //EVENTS
    List<OnChunkDoneEvent> chunkDoneCallbacks;
    List<OnTerrainDoneEvent> terrainDoneCallbacks;
    /// <summary>
    /// Ensures the terrain-done callbacks run at most once for this manager.
    /// </summary>
    bool terrainDoneCallbackFired = false;

    //flow control
    [HideInInspector]
    public bool stopThreads = false;

    //debug
    public bool printGenerationStats = false;

    //BLOCK QUERY variables
    List<bool> topBlocksTemp;
    /// <summary>
    /// Every offset in a cube reaching maxOffsetDist voxels each way, sorted once in Awake. The
    /// search methods walk it in order and stop at the first entry whose distance exceeds their
    /// searchDist, so they depend on nearer entries coming first.
    /// </summary>
    SearchVoxel[] orderedOffsets;
    /// <summary>
    /// Half-width of the offset cube. A searchDist of this value or more lets a search scan every
    /// entry before it falls back.
    /// </summary>
    int maxOffsetDist;
    /// <summary>
    /// This order decides which neighbour GetDirectionOfAir reports first: up, down, +x, -x, +z,
    /// -z.
    /// </summary>
    IntVec3[] sixDirections;

    void Awake()
    {
        instance = this;

        //setup the terrain data
        if (TerrainData.instance == null)
        {
            // A TerrainData object is only created, parented under this object, when none exists
            // yet. In both cases data is then read from TerrainData.instance.
            GameObject data_go = new GameObject("terrain_data");
            data_go.transform.parent = transform;
            data = data_go.AddComponent<TerrainData>();
            data.Initialize();
        }
        data = TerrainData.instance;

        chunksAlongX = data.chunksAlongX;
        chunksAlongY = data.chunksAlongY;
        chunksAlongZ = data.chunksAlongZ;
        voxelSize = data.voxelSize;
        // World size in voxels is the chunk counts times the chunk size, with chunkWidth used for
        // both x and z and chunkHeight for y. wsWorldExtents scales this by voxelSize.
        worldExtents = new IntVec3(data.chunkWidth * chunksAlongX,
                                   data.chunkHeight * chunksAlongY,
                                   data.chunkWidth * chunksAlongZ);
        wsWorldExtents = new Vector3(worldExtents.x * voxelSize,
                                     worldExtents.y * voxelSize,
                                     worldExtents.z * voxelSize);

        //see if we have a save load manager setup
        if (SaveLoad.instance == null)
        {
            //we don't, so create one so we have a seed and biome
            GameObject save_go = new GameObject("save_load_manager");
            // With no save manager present, one is made with fresh game data holding the inspector
            // seed and biome, so later reads of those keys find values.
            SaveLoad saveLoad = save_go.AddComponent<SaveLoad>();
            saveLoad.Init();
            saveLoad.CreateNewGameData();
            saveLoad.SetInt("seed", seed);
            saveLoad.SetInt("current_level_biome", (int)biome);
        }
        else //we do, so use those values
        {
            // An existing save manager decides the biome; the seed is not read back from it here.
            biome = (BiomeEnum)(SaveLoad.instance.GetInt("current_level_biome"));
        }

        //setup randomness, in the editor the fixed seed can be used instead of a random one
        int temp_seed = seed;
        // Random is first seeded from the clock so that Range yields a different seed each run.
        // That seed then reseeds Random, so every later random call follows from it.
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
        seed = UnityEngine.Random.Range(0, int.MaxValue);
        UnityEngine.Random.seed = seed;
        // In the editor with useRandomSeed off, the inspector value kept in temp_seed replaces the
        // random one, so terrain is repeatable between runs.
        if (UnityEngine.Application.isEditor && !useRandomSeed)
        {
            seed = temp_seed;
            UnityEngine.Random.seed = temp_seed;
        }
        Debug.Log("Terrain Manager using seed: " + seed);

        // Without scatter sets, Awake stops here, before the callback lists, queues or threads are
        // created.
        if (assets == null)
        {
            throw new System.Exception("TerrainManager: no scatter sets applied.");
        }

        //setup event callback
        chunkDoneCallbacks = new List<OnChunkDoneEvent>();
        terrainDoneCallbacks = new List<OnTerrainDoneEvent>();

        // An unknown biome falls back to FLORID_VALE; any other value missing from the switch
        // throws.
        if (biome == BiomeEnum.BIOME_UNKNOWN) { biome = BiomeEnum.FLORID_VALE; }
        switch (biome)
        {
            case BiomeEnum.FLORID_VALE:
                {
                    currentBiome = new FloridVale(this);
                    break;
                }
            case BiomeEnum.FLORID_PEAKS:
                {
                    currentBiome = new FloridPeaks(this);
                    break;
                }
            case BiomeEnum.GOLDEN_FOREST:
                {
                    currentBiome = new GoldenForest(this);
                    break;
                }
            case BiomeEnum.GOLDEN_WASTE:
                {
                    currentBiome = new GoldenWaste(this);
                    break;
                }
            case BiomeEnum.MOTTLED_SWAMP:
                {
                    currentBiome = new MottledSwamp(this);
                    break;
                }
            case BiomeEnum.MOTTLED_SLAG:
                {
                    currentBiome = new MottledSlag(this);
                    break;
                }
            case BiomeEnum.SINKING_WOOD:
                {
                    currentBiome = new SinkingWood(this);
                    break;
                }
            case BiomeEnum.SINKING_CLIFFS:
                {
                    currentBiome = new SinkingCliffs(this);
                    break;
                }
            case BiomeEnum.GASPING_BURROWS:
                {
                    currentBiome = new GaspingBurrows(this);
                    break;
                }
            default:
                {
                    throw new System.Exception("Unkown biome type.");
                }
        }

        // For example, waterLevel 10 with voxelSize 0.5 gives 20, and the cast truncates any
        // fraction toward zero.
        waterBlockLevel = (int)(waterLevel / data.voxelSize);

        //setup lists/queues etc
        chunks_to_fill = new Queue<IntVec3>(data.numChunks); //chunks still to be generated
        //enqueue chunks to fill
        {
            IntVec3 tv;

            tv = new IntVec3();
            // Every chunk coordinate is queued with z varying fastest, then y, then x. For a 2x1x2
            // grid the order is (0,0,0), (0,0,1), (1,0,0), (1,0,1), and the filler thread takes
            // chunks in exactly this order.
            for (int i = 0; i < data.chunksAlongX; i++)
            {
                tv.x = i;
                for (int j = 0; j < data.chunksAlongY; j++)
                {
                    tv.y = j;
                    for (int k = 0; k < data.chunksAlongZ; k++)
                    {
                        tv.z = k;
                        chunks_to_fill.Enqueue(tv);
                    }
                }
            }
        }

        //block query
        maxOffsetDist = 20;
        int maxDim = maxOffsetDist;
        // The cube side is 41 when maxDim is 20, so len is 41^3 = 68,921 offsets, each stored with
        // its GreatestAbsValue as distance.
        int d = (maxDim * 2 + 1);
        int len = d * d * d;
        orderedOffsets = new SearchVoxel[len];
        IntVec3 offset = IntVec3.Zero();
        int index = 0;
        for (offset.x = -maxDim; offset.x <= maxDim; offset.x++)
        {
            for (offset.y = -maxDim; offset.y <= maxDim; offset.y++)
            {
                for (offset.z = -maxDim; offset.z <= maxDim; offset.z++)
                {
                    int dist = offset.GreatestAbsValue();
                    orderedOffsets[index] = new SearchVoxel(offset, dist);
                    index++;
                }
            }
        }

        // The searches end at the first offset past their searchDist, so this sort must leave
        // distances in non-decreasing order for those early exits to be correct.
        System.Array.Sort(orderedOffsets, delegate (SearchVoxel a, SearchVoxel b)
    { return a.CompareTo(b); });

        sixDirections = new IntVec3[6];
        sixDirections[0] = new IntVec3(0, 1, 0);
        sixDirections[1] = new IntVec3(0, -1, 0);
        sixDirections[2] = new IntVec3(1, 0, 0);
        sixDirections[3] = new IntVec3(-1, 0, 0);
        sixDirections[4] = new IntVec3(0, 0, 1);
        sixDirections[5] = new IntVec3(0, 0, -1);

        //threads
        chunks_to_scatter = new List<TerrainChunk>(data.numChunks);
        chunks_after_scatter = new List<TerrainChunk>(data.numChunks);
        meshes_to_update = new LinkedList<MeshUpdate>();
        meshes_being_updated = new List<MeshUpdate>();

        chunks_waiting_to_light = new List<TerrainChunk>();
        chunks_being_lit = new List<TerrainChunk>();

        //main thread lists/queues
        meshes_to_upload = new Queue<MeshUpdate>(data.numChunks);
        lighting_to_upload = new Queue<TerrainChunk>(data.numChunks);
        visibleChunks = new List<TerrainChunk>(data.numChunks);
        chunks_active = new Dictionary<IntVec3, TerrainChunk>(data.numChunks, new IntVec3EqualityComparer());

        //cache components
        mainCam = Camera.main;
        pathfinder = new VoxelPathfinder(this);
        collision = new TerrainCollision();
        terrainModifier = new TerrainModifier(this);
        terrain_lights = new TerrainLightManager();
        // prefabManager and vines are components on this GameObject. The lighter thread reads
        // vines.chunks, and Update-side code uses prefabManager.
        prefabManager = GetComponent<TerrainPrefabManager>();
        vines = GetComponent<VineGenerator>();

        //top blocks
        topBlocksTemp = new List<bool>(50);

        //start chunk generator threads
        data.ResetAllAllocatedChunks();
        //start biome data gen
        Thread biome_thread = new Thread(currentBiome.GenerateBiomeData);
        // The filler thread idles until assets.isLoaded and currentBiome.initialized are both
        // true. The other workers idle until their input lists have entries.
        biome_thread.Start();
        //start chunk filling
        Thread fill_thread = new Thread(AsyncChunkFiller);
        fill_thread.Start();
        //start chunk meshing
        Thread mesh_thread = new Thread(AsyncChunkMesher);
        mesh_thread.Start();
        // Outside the editor, two more mesher threads share the same queues, making three in all,
        // and each builds its own MesherData.
        if (!UnityEngine.Application.isEditor)
        {
            Thread mesh_thread2 = new Thread(AsyncChunkMesher);
            mesh_thread2.Start();
            Thread mesh_thread3 = new Thread(AsyncChunkMesher);
            mesh_thread3.Start();
        }
        //start lighting updates
        Thread lighting_thread = new Thread(AsyncChunkLighter);
        lighting_thread.Start();
        //start scattering assets
        Thread scatter_thread = new Thread(AsyncScatterAssets);
        scatter_thread.Start();
        //start waiting to mesh thread
        Thread wait_to_mesh_thread = new Thread(AsyncWaitToMesh);
        wait_to_mesh_thread.Start();   
    }

    void Start()
    {
        // This is read in Start rather than Awake, once scene objects have run their Awake.
        // AddHeatToBlock calls into it.
        heatManager = HeatManager.instance;
    }

    void OnDestroy()
    {
        // Every worker loop tests this flag before each pass, so threads finish their current item
        // and then return.
        stopThreads = true;
    }

    void OnLevelLoad()
    {
        stopThreads = true;
    }

    void Update()
    {
        // Order matters here. distToCam and lodLevel are refreshed before uploads and drawing use
        // them, and the lighter thread also reads distToCam to choose the nearest chunk.
        CalcVisibleChunks();
        UpdateChunkActivation();
        UpdateChunkLightingAndScatter();
        RenderActiveChunks(); //render the set of active chunks given the newly activated ones
        collision.Update(chunks_active);
        terrainModifier.Update();
    }

    void UpdateChunkActivation()
    {
        // At most one mesh upload per frame, which bounds the main-thread cost of SetMeshData; the
        // rest wait for later frames.
        int uploads_per_udpate = 1;
        MeshUpdate update = null;
        for (int i = 0; i < uploads_per_udpate; i++)
        {
            lock (meshes_to_upload)
            {
                if (meshes_to_upload.Count > 0)
                {
                    update = meshes_to_upload.Dequeue();
                }
                else
                {
                    break;
                }
            }

            // Only the submeshes flagged in the update receive new data; the others keep their
            // current mesh.
            for (int j = 0; j < update.submeshes.Length; j++)
            {
                if (update.submeshes[j])
                {
                    update.chunk.meshes[j].SetMeshData();
                }
            }

            //make chunk active & spawn prefabs
            lock(meshes_being_updated) { meshes_being_updated.Remove(update); }
            // The update was just removed from meshes_being_updated, so a mesher may now take a
            // later update for this chunk. Indexing by chunkCoord overwrites the entry on a
            // re-mesh, so Count counts distinct chunks and repeat uploads do not advance the
            // terrain-done check below.
            chunks_active[update.chunk.chunkCoord] = update.chunk;

            //make chunk active on minimap
            MapManager.instance.UpdateChunkMinimap(update.chunk);

            prefabManager.AddPrefabSeedsToChunk(update.chunk);

            //callbacks
            for (int k = 0; k < chunkDoneCallbacks.Count; k++)
            {
                chunkDoneCallbacks[k].Invoke(update.chunk);
            }
        }

        //check if we're totally done, and fire hooks if so
        if (!terrainDoneCallbackFired && chunks_active.Count >= data.numChunks)
        {
            terrainDoneCallbackFired = true;
            for (int k = 0; k < terrainDoneCallbacks.Count; k++)
            {
                terrainDoneCallbacks[k].Invoke();
            }
        }

        if(UnityEngine.Application.isEditor && printGenerationStats)
        {
            Debug.Log("Chunks Active: " + chunks_active.Count + " Time: " + Time.timeSinceLevelLoad);
        }
    }

    void UpdateChunkLightingAndScatter()
    {
        // Up to two lighting results are handled per frame.
        int uploads_per_udpate = 2;
        TerrainChunk chunk = null;
        for (int i = 0; i < uploads_per_udpate; i++)
        {
            lock (lighting_to_upload)
            {
                if (lighting_to_upload.Count > 0)
                {
                    chunk = lighting_to_upload.Dequeue();
                }
                else
                {
                    break;
                }
            }

            // A chunk's light texture is only built once all its neighbours are lit; otherwise it
            // is dropped here. The lighter re-queues every neighbour of each chunk it finishes, so
            // the last neighbour to be lit triggers this chunk's texture.
            if (chunk.GetAllNeighborsLit())
            {
                chunk.UpdateLightTexture();
            }

            //track what lightings are done
            lock (chunks_being_lit)
            {
                // The chunk stays in chunks_being_lit from the time the lighter picks it until it
                // reaches this point.
                chunks_being_lit.Remove(chunk);
            }
        }	
    }

    void CalcVisibleChunks()
    {
        //check remaining chunks for visibility
        visibleChunks.Clear();
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(mainCam);
        Bounds bounds = new Bounds();
        Vector3 camPos = mainCam.transform.position;
        Vector2 camxzpos = new Vector2(camPos.x, camPos.z);
        bool isvisible;

        //calculate LOD distances
        float view_dist_setting = ArgonSettings.instance.GetViewDistanceSetting();
        // The setting is a percentage, so for example 30 becomes 0.3.
        view_dist_setting *= 0.01f; //convert percentage to 0-1
        const float lod0_default = 350;
        const float lod1_default = 450;
        float lod0_dist = lod0_default;
        float lod1_dist = lod1_default;
        // Only the far cutoff follows the view distance setting. Mathf.Lerp clamps, so 0% gives
        // 100 and 100% gives 1000, and lod2_dist never drops below 500.
        float lod3_dist = Mathf.Lerp(100, 1000, view_dist_setting);
        float lod2_dist = Mathf.Max(500, lod3_dist);

        foreach (TerrainChunk chunk in chunks_active.Values)
        {
            bounds.SetMinMax(chunk.wsMin, chunk.wsMax);
            isvisible = GeometryUtility.TestPlanesAABB(planes, bounds);
            // Distance is measured in the XZ plane from the camera to the chunk's center2D, so
            // height differences do not affect LOD.
            chunk.distToCam = Vector2.Distance(camxzpos, chunk.center2D);

            //work out LOD
            if (chunk.distToCam >= lod3_dist)
            {
                // The lod3 test comes first, so a short view distance overrides the fixed bands.
                // At 30%, lod3_dist is 370: a chunk 360 away gets LOD 1 but one 380 away gets LOD
                // 3. At 100%, LOD 0 runs up to 350, LOD 1 up to 450, LOD 2 below 1000 and LOD 3
                // from 1000 on.
                chunk.lodLevel = 3;
            }
            else if (chunk.distToCam <= lod0_dist)
            {
                chunk.lodLevel = 0;
            }
            else if (chunk.distToCam <= lod1_dist)
            {
                chunk.lodLevel = 1;
            }
            else if (chunk.distToCam <= lod2_dist)
            {
                chunk.lodLevel = 2;
            }
            else
            {
                chunk.lodLevel = 3;
            }

            if (isvisible)
            {
                visibleChunks.Add(chunk);
            }

            // Prefabs are toggled for every active chunk, in view or not, by its XZ distance
            // against prefabRenderDistance.
            chunk.SetPrefabsActive(chunk.distToCam < prefabRenderDistance);
        }
    }

    void RenderActiveChunks()
    {
        //update materials
        data.lod1Material.color = Color.Lerp(RenderSettings.ambientLight, RenderSettings.fogColor, lod1AmbientMix);
        data.lod2Material.color = RenderSettings.fogColor * RenderSettings.ambientLight;
        // ambX is 1 minus the current ambient intensity, so emissive strength runs from 55 at full
        // ambient to 150 at none. An intensity of 0.5 gives 102.5, and Lerp clamps intensities
        // outside 0 to 1.
        float ambX = 1.0f - TimeOfDay.instance.ambientIntensity.Evaluate(TimeOfDay.instance.timeOfDay);
        const float minEmissive = 55;
        const float maxEmissive = 150;
        float emissStrength = Mathf.Lerp(minEmissive, maxEmissive, ambX);    
        data.lod0Material.SetFloat("Emissive Strength", emissStrength);

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        int layer = 15;
        Material mat;
        // If this GameObject has no Camera, self_cam is null and Graphics.DrawMesh draws in every
        // camera.
        Camera self_cam = GetComponent<Camera>();

        // sp_i stays 0, so DrawMesh always draws submesh 0 of each mesh; every one of a chunk's
        // SUBMESHES pieces is its own Mesh object.
        int sp_i = 0; //submesh index
        bool shadows;
        bool no_tweaks;

        int submeshes = TerrainData.SUBMESHES;
        foreach (TerrainChunk chunk in chunks_active.Values)
        {
            for (int k = 0; k < submeshes; k++)
            {
                if (chunk.meshes[k].is_empty)
                {
                    continue;
                }

                shadows = false;
                no_tweaks = false;
                // LOD 0 uses the chunk's own material and both casts and receives shadows, with
                // no_tweaks filling DrawMesh's receiveShadows argument. LOD 1 and 2 use the shared
                // tinted materials with shadows off, and LOD 3 chunks are not drawn.
                if (chunk.lodLevel == 0) //LOD 0
                {
                    mat = chunk.lod0Mat;
                    shadows = true;
                    no_tweaks = true;
                }
                else if (chunk.lodLevel == 1) //LOD 1
                {
                    mat = data.lod1Material;
                }
                else if (chunk.lodLevel == 2) //LOD 2
                {
                    mat = data.lod2Material;
                }
                else
                {
                    continue;
                }

                Graphics.DrawMesh(chunk.meshes[k].mesh, chunk.matrix,
                                  mat, layer, self_cam, sp_i,
                                  block, shadows, no_tweaks); 
            }
        }
    }

    //make changes to the terrain
    public void EditTerrain(IntVec3 ws_voxel, byte material)
    {
        // The world voxel is split into a chunk coordinate by integer division and a local voxel
        // by remainder. For instance, with a chunkWidth of 16, x = 37 gives chunk 2 and local x 5.
        IntVec3 chunk_coord = new IntVec3();
        chunk_coord.x = Mathf.FloorToInt((float)(ws_voxel.x / data.chunkWidth));
        chunk_coord.y = Mathf.FloorToInt((float)(ws_voxel.y / data.chunkHeight));
        chunk_coord.z = Mathf.FloorToInt((float)(ws_voxel.z / data.chunkWidth));

        // Coordinates that name no chunk are ignored.
        if (!data.allChunks.ContainsKey(chunk_coord)) { return; }

        EditVoxel to_edit = new EditVoxel();
        to_edit.chunk = data.allChunks[chunk_coord];
        to_edit.material = material;
        to_edit.coord.x = ws_voxel.x % data.chunkWidth; // convert world voxel to chunk voxel
        to_edit.coord.y = ws_voxel.y % data.chunkHeight; // convert world voxel to chunk voxel
        to_edit.coord.z = ws_voxel.z % data.chunkWidth; // convert world voxel to chunk voxel

        // This method only queues the edit on terrainModifier.voxelsToEdit and does not touch the
        // chunk's voxels itself.
        terrainModifier.voxelsToEdit.Enqueue(to_edit);
    }

    public void DestroyBlock(IntVec3 wsVoxel, Vector3 impulse, bool spawnDebris)
    {
        // The y <= 0 test leaves the bottom voxel layer untouched, in line with GetWorldVoxel,
        // which reports rock there.
        if (wsVoxel.y <= 0 || wsVoxel.y >= worldExtents.y ||
            wsVoxel.x < 0 || wsVoxel.x >= worldExtents.x ||
            wsVoxel.z < 0 || wsVoxel.z >= worldExtents.z)
        {
            return;
        }

        IntVec3 chunk_coord = new IntVec3();
        // Integer division matches floor here because the bounds check above has already rejected
        // negative coordinates.
        chunk_coord.x = wsVoxel.x / data.chunkWidth;
        chunk_coord.y = wsVoxel.y / data.chunkHeight;
        chunk_coord.z = wsVoxel.z / data.chunkWidth;

        VoxelToDestroy to_edit = new VoxelToDestroy();
        to_edit.chunk = data.allChunks[chunk_coord];
        to_edit.impulse = impulse;
        to_edit.spawnDebris = spawnDebris;
        to_edit.coord.x = wsVoxel.x % data.chunkWidth; // convert world voxel to chunk voxel
        to_edit.coord.y = wsVoxel.y % data.chunkHeight; // convert world voxel to chunk voxel
        to_edit.coord.z = wsVoxel.z % data.chunkWidth; // convert world voxel to chunk voxel

        //check if there's no block where we're destroying
        if(to_edit.chunk.voxels.GetVoxel(to_edit.coord) == 0)
        {
            // Empty voxels (value 0) are not queued, so explosion offsets that land in air add
            // nothing to voxelsToDestroy.
            return;
        }

        terrainModifier.voxelsToDestroy.Add(to_edit);
    }

    public void AddHeatToBlock(IntVec3 wsVoxel, float heat)
    {
        // These are the same bounds as DestroyBlock, and heat is only passed on for solid voxels
        // inside the world.
        if (wsVoxel.y <= 0 || wsVoxel.y >= worldExtents.y ||
            wsVoxel.x < 0 || wsVoxel .x >= worldExtents.x ||
            wsVoxel.z < 0 || wsVoxel.z >= worldExtents.z)
        {
            return;
        }

        //no point in adding heat to air
        if(GetWorldVoxel(wsVoxel) == 0)
        {
            return;
        }

        heatManager.HeatUpBlock(wsVoxel, heat);
    }

    public void BombTerrain(IntVec3 wsVoxel, Vector3 impulse, TerrainBombSize size)
    {
        // The small explosion is the starting value, so any size the switch does not list behaves
        // as SMALL.
        List<ExplosionVoxel> offsets = terrainModifier.smallExplosion;

        switch (size)
        {
            case TerrainBombSize.LARGE:
                offsets = terrainModifier.bigExplosion;
                break;
            case TerrainBombSize.SMALL:
                offsets = terrainModifier.smallExplosion;
                break;
            case TerrainBombSize.TINY:
                offsets = terrainModifier.tinyExplosion;
                break;
        }

        bool spawnFX;
        for(int i = 0; i < offsets.Count; i++)
        {
            // Even indices spawn debris, so a 10-offset explosion requests effects for offsets 0,
            // 2, 4, 6 and 8. Offsets outside the world or on air are filtered out by DestroyBlock.
            spawnFX = i % 2 == 0; //only spawn dirt FX on every other block (for the sake of framerate mostly)
            DestroyBlock(wsVoxel + offsets[i].offset, offsets[i].impulse, spawnFX);
        }
    }

    //hook events
    public void AddCallbackChunkDone(OnChunkDoneEvent callback)
    {
        chunkDoneCallbacks.Add(callback);
    }
    public void AddCallbackTerrainDone(OnTerrainDoneEvent callback)
    {
        terrainDoneCallbacks.Add(callback);
    }

/// <summary>
/// Casts both the voxel ray and a physics ray over the same distance and reports the nearer hit,
/// with the physics hit winning ties. With no hit at all, point keeps its default, normal is up and
/// the method returns false.
/// </summary>
public bool TotalRayCast(Vector3 origin, Vector3 direction, float distance, out TotalRayCastHit hit, LayerMask mask)
    {
        hit = new TotalRayCastHit();
        hit.touchedVoxel = RayCast(origin, direction, distance, out hit.voxelHit);
        hit.touchedPhysx = Physics.Raycast(origin, direction, out hit.physxHit, distance, (int)mask);

        if (hit.touchedVoxel || hit.touchedPhysx)
        {
            hit.useVoxelRay = true; //default to voxel ray
            if (hit.touchedPhysx && hit.touchedVoxel)
            {
                if(hit.physxHit.distance <= hit.voxelHit.distance){
                    hit.useVoxelRay = false;
                }
            }else if (hit.touchedPhysx){
                hit.useVoxelRay = false;
            }

            //setup output data            
            if (hit.useVoxelRay)
            {
                hit.point = hit.voxelHit.point;
                hit.normal = hit.voxelHit.normal;
            }else{
                hit.point = hit.physxHit.point;
                hit.normal = hit.physxHit.normal;
            }
        }else{
            hit.normal = Vector3.up; //treat hits to void as a hit to the surface currently.
        }

        return hit.touchedVoxel || hit.touchedPhysx;
    }

    //get the voxel the ray hits first -> based on:
    ///http://stackoverflow.com/questions/22424851/cubic-grid-traversal-algorithm
    //direction should be normalized
    public bool RayCast(Vector3 origin, Vector3 direction, float distance, out VoxelRayCastHit hit)
    {
        hit = new VoxelRayCastHit();

        float voxelSize = data.voxelSize;
        float invVoxelSize = data.invVoxelSize;

        // The traversal's t values are in voxel units along a normalized direction, so the ray
        // length is converted to voxels to compare against them. For example, distance 10 with
        // voxelSize 0.5 gives a radius of 20.
        float radius = distance * invVoxelSize;

        IntVec3 current_voxel = WorldSpaceToWorldVoxel(origin);
        IntVec3 endVoxel = WorldSpaceToWorldVoxel(origin + direction*distance);

        float dx = direction.x;
        float dy = direction.y;
        float dz = direction.z;

        // This is a grid walk: step is the travel direction on each axis, tMax is the t at which
        // the ray crosses the next voxel boundary on that axis, and tDelta is the t needed to
        // cross one whole voxel. A zero direction component gives step 0 and an infinite tMax, so
        // that axis is never chosen.
        IntVec3 step = new IntVec3(signum(dx), signum(dy), signum(dz));
        float tMaxX = intbound(origin.x * invVoxelSize, dx);
        float tMaxY = intbound(origin.y * invVoxelSize, dy);
        float tMaxZ = intbound(origin.z * invVoxelSize, dz);

        float tDeltaX = (float) step.x / dx;
        float tDeltaY = (float) step.y / dy;
        float tDeltaZ = (float) step.z / dz;

        int direction_idx = 0;

        // Avoids an infinite loop.
        if (UnityEngine.Mathf.Approximately(dx, 0f) && UnityEngine.Mathf.Approximately(dy, 0f) && UnityEngine.Mathf.Approximately(dz, 0f)) {
            throw new Exception("Raycast in zero direction!");
        }

        while (true) {
            // GetWorldVoxel reads y 0 and below as rock and everything beyond the world's sides
            // and top as air. A downward ray with enough range therefore stops at the floor, while
            // other rays may leave the world and end at the distance limit.
            hit.material = GetWorldVoxel(current_voxel);
            if (hit.material != (byte)BLOCKTYPE.AIR) {
                hit.voxelPosition = current_voxel;
                // direction_idx is the axis of the last step, so the face entered lies on that
                // axis and its normal points back against the step. If the starting voxel is
                // itself solid, no step has happened and the x axis is used.
                hit.normal[direction_idx] = -step[direction_idx];

                // facet_value is the world coordinate of that face: the voxel's low side, or its
                // high side when the ray entered moving in the negative direction.
                float facet_value = current_voxel[direction_idx] * voxelSize;
                if (hit.normal[direction_idx] > 0) { facet_value += voxelSize; }

                //http://math.stackexchange.com/questions/400268/equation-for-a-line-through-a-plane-given-2-points-and-plane-normal
                Vector3 P2 = origin+direction*distance;
                Vector3 P2_sub_P1 = P2-origin;

                // clampedNorm holds -1 on the hit axis and 0 elsewhere, so the plane dot(p, n) +
                // facet = 0 means p[axis] = facet. t becomes (facet - origin[axis]) / (P2 -
                // origin)[axis], and the hit point lands exactly on the face. With voxelSize 1,
                // origin x 0.3 moving +x over distance 10 onto a solid voxel at x 2, facet is 2, t
                // is 0.17, point x is 2.0 and distance is 1.7.
                Vector3 clampedNorm = hit.normal;
                clampedNorm[direction_idx] = clampedNorm[direction_idx] >= 0 ?
                    clampedNorm[direction_idx] * -1 : clampedNorm[direction_idx];

                float t = -(Vector3.Dot(origin, clampedNorm) + facet_value) / Vector3.Dot(clampedNorm, P2_sub_P1);

                //Linear interp between two points to get intersection position
                //Preserve the intersected axis to exactly the block boundary
                hit.point = origin + t * P2_sub_P1;
                hit.distance = (origin - hit.point).magnitude;

                return true;
            }
            // Reaching the voxel that holds the ray's far end also ends the walk without a hit,
            // alongside the radius checks below.
            if (current_voxel == endVoxel)
            {
                return false;
            }

            // The walk steps along whichever axis reaches its next boundary first, with ties going
            // to z over the others and to y over x. A crossing beyond radius means the next voxel
            // lies past the ray's end, so the result is a miss.
            if (tMaxX < tMaxY) {
                if (tMaxX < tMaxZ) {
                    if (tMaxX > radius) { return false; }
                    current_voxel.x += step.x;
                    tMaxX += tDeltaX;
                    direction_idx = 0;
                }else{
                    if (tMaxZ > radius) { return false; }
                    current_voxel.z += step.z;
                    tMaxZ += tDeltaZ;
                    direction_idx = 2;
                }
            }else{
                if (tMaxY < tMaxZ) {
                    if (tMaxY > radius) { return false; }
                    current_voxel.y += step.y;
                    tMaxY += tDeltaY;
                    direction_idx = 1;
                } else {
                    if (tMaxZ > radius) { return false; }
                    current_voxel.z += step.z;
                    tMaxZ += tDeltaZ;
                    direction_idx = 2;
                }
            }
        }
    }

    /// <summary>
    /// Appends to blocks, without clearing it, every everyNBlocks-th voxel that the segment passes
    /// through. It starts with start's own voxel and stops once end's voxel has been considered, so
    /// everyNBlocks 3 keeps the 1st, 4th, 7th and so on. It uses the RayCast walk with the
    /// unnormalized offset. everyNBlocks must be at least 1, because 0 makes the modulo throw, and
    /// start and end sharing a position throws too.
    /// </summary>
    public void GetBlocksFromAToB(Vector3 start, Vector3 end, int everyNBlocks, List<IntVec3> blocks)
    {
        Vector3 offset = end - start;
        float distance = offset.magnitude;

        float invVoxelSize = data.invVoxelSize;

        float radius = distance * invVoxelSize;

        IntVec3 current_voxel = WorldSpaceToWorldVoxel(start);
        IntVec3 endVoxel = WorldSpaceToWorldVoxel(end);

        float dx = offset.x;
        float dy = offset.y;
        float dz = offset.z;

        //taken from:
        //http://stackoverflow.com/questions/22424851/cubic-grid-traversal-algorithm
        IntVec3 step = new IntVec3(signum(dx), signum(dy), signum(dz));
        float tMaxX = intbound(start.x * invVoxelSize, dx);
        float tMaxY = intbound(start.y * invVoxelSize, dy);
        float tMaxZ = intbound(start.z * invVoxelSize, dz);

        float tDeltaX = (float)step.x / dx;
        float tDeltaY = (float)step.y / dy;
        float tDeltaZ = (float)step.z / dz;

        // Avoids an infinite loop.
        if (UnityEngine.Mathf.Approximately(dx, 0f) && UnityEngine.Mathf.Approximately(dy, 0f) && UnityEngine.Mathf.Approximately(dz, 0f))
        {
            throw new Exception("Raycast in zero direction!");
        }

        int count = 0;
        while (true)
        {
            if(count % everyNBlocks == 0)
            {
                blocks.Add(current_voxel);
            }
            count++;

            if (current_voxel == endVoxel)
            {
                return;
            }

            if (tMaxX < tMaxY)
            {
                if (tMaxX < tMaxZ)
                {
                    if (tMaxX > radius) { return; }
                    current_voxel.x += step.x;
                    tMaxX += tDeltaX;
                }
                else
                {
                    if (tMaxZ > radius) { return; }
                    current_voxel.z += step.z;
                    tMaxZ += tDeltaZ;
                }
            }
            else
            {
                if (tMaxY < tMaxZ)
                {
                    if (tMaxY > radius) { return; }
                    current_voxel.y += step.y;
                    tMaxY += tDeltaY;
                }
                else
                {
                    if (tMaxZ > radius) { return; }
                    current_voxel.z += step.z;
                    tMaxZ += tDeltaZ;
                }
            }
        }
    }

    //taken from:
    //http://stackoverflow.com/questions/22424851/cubic-grid-traversal-algorithm
    float intbound(float s, float ds)
    {
        // Returns the t at which s + t * ds first reaches an integer, mirroring a negative ds so
        // only the upward case is solved. For s 2.3 and ds 0.5, (1 - 0.3) / 0.5 = 1.4. For ds
        // -0.5, s becomes -2.3 with fraction 0.7, giving 0.6, and 2.3 - 0.6 * 0.5 = 2.0. An s
        // already on a boundary gives a full 1 / ds, and ds 0 gives infinity.
        if (ds < 0)
        {
            return intbound(-s, -ds);
        }
        else
        {
            s = mod(s, 1);
            // problem is now s+t*ds = 1
            return (1 - s) / ds;
        }
    }
    /// <summary>
    /// Returns -1, 0 or 1, with 0 only for an exact zero.
    /// </summary>
    int signum(float x)
    {
        return x > 0 ? 1 : x < 0 ? -1 : 0;
    }
    /// <summary>
    /// C#'s % keeps the sign of the dividend, so adding the modulus and taking % again moves the
    /// result into [0, modulus) for a positive modulus. For example, -2.3 % 1 is -0.3, plus 1 is
    /// 0.7, and 0.7 % 1 is 0.7.
    /// </summary>
    float mod(float value, float modulus)
    {
        return (value % modulus + modulus) % modulus;
    }

    //BLOCK QUERY
    //Returns true if the supplied world voxel coordinate is on the surface of the terrain
    public bool IsWorldVoxelOnSurface(IntVec3 world_pos)
    {
        // The local voxel is the world voxel minus the chunk's origin in voxels. A voxel whose
        // chunk is missing from allChunks counts as not on the surface.
        IntVec3 chunk_coord = WorldVoxelToChunkCoord(world_pos);
        //convert the world voxel into a local one
        world_pos = world_pos - (chunk_coord * data.chunkDim);
        TerrainChunk chunk;
        if (data.allChunks.TryGetValue(chunk_coord, out chunk))
        {
            return chunk.voxels.GetVoxelSurfaceOuterFour(world_pos);
        }

        //default to false
        return false;
    }

    //Given a world voxel return the closest surface voxel within searchDist radius
    //the bool result indicates whether we found one. if we didn't find one the function
    //outputs the passed in worldVox as output
    public bool FindClosestSurfaceBlock(IntVec3 worldVox, int searchDist, out IntVec3 closestVox)
    {
        // Clamping keeps the start inside the world, so WorldVoxelToChunk looks up an in-range
        // chunk coordinate. Offsets are then applied in that chunk's local space, and results are
        // converted back by adding wsOffset; positions that fall outside the chunk are still
        // handed to GetVoxelSurfaceOuterEight as local positions.
        worldVox = ClampWorldVoxelToWorld(worldVox);
        closestVox = worldVox;
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;

        IntVec3 pos;
        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            // Because offsets are sorted by distance, the first entry past searchDist ends the
            // search, and the first surface voxel found is among the nearest, with ties settled by
            // sort order.
            if (orderedOffsets[i].distance > searchDist)
            {
                return false;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelSurfaceOuterEight(pos))
            {
                closestVox = pos + chunk.wsOffset;
                return true;
            }
        }

        // This is reached only when searchDist is at least maxOffsetDist and the whole cube holds
        // no surface voxel; closestVox then holds the clamped input.
        return false;
    }

    //overload
    public IntVec3 FindClosestSurfaceBlock(IntVec3 worldVox, int searchDist)
    {
        // This is the same search as the overload above, but on a miss it returns the clamped
        // start voxel instead of reporting false.
        worldVox = ClampWorldVoxelToWorld(worldVox);
        IntVec3 closest = worldVox;
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;
        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return closest;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelSurfaceOuterEight(pos))
            {
                return pos + chunk.wsOffset;
            }
        }
        return closest;
    }

    //Returns zero if no direction of free air
    public IntVec3 GetDirectionOfAir(IntVec3 worldVox)
    {
        // The first of the six faces that reads as AIR wins, in sixDirections order. Voxels beyond
        // the world's sides and top read as air, and those at y 0 and below read as rock.
        for(int i = 0; i < 6; i++)
        {
            if(GetWorldVoxel(worldVox + sixDirections[i]) == (byte)BLOCKTYPE.AIR)
            {
                return sixDirections[i];
            }
        }

        return IntVec3.Zero();
    }

    //like find closest surface block but instead finds surface where the block above us is air
    public IntVec3 FindClosestTopBlock(IntVec3 worldVox, int searchDist, out bool found)
    {
        // found separates a real hit from the fallback, which is the clamped start voxel.
        found = false;
        worldVox = ClampWorldVoxelToWorld(worldVox);
        IntVec3 closest = worldVox;
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;
        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return closest;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelTopOuterEight(pos))
            {
                found = true;
                return pos + chunk.wsOffset;
            }
        }
        return closest;
    }

    //Given a world voxel return the closest air voxel within searchDist radius
    //if none is found returns the supplied vox as output
    public IntVec3 FindClosestAirBlock(IntVec3 worldVox, int searchDist)
    {
        // A start above the world, or outside it in x or z, is returned without searching, since
        // GetWorldVoxel reads all of that space as air. Before it is returned, a negative y is
        // raised to 0 and x and z are pulled to within 20 voxels of the world edge, so x -35
        // becomes -20.
        if(worldVox.y >= worldExtents.y ||
            worldVox.x < 0 || worldVox.x >= worldExtents.x ||
            worldVox.z < 0 || worldVox.z >= worldExtents.z)
        {
            //double check
            if(worldVox.y < 0)
            {
                worldVox.y = 0;
            }
            const int radius = 20;
            if(worldVox.x < -radius) { worldVox.x = -radius; } 
            if(worldVox.x > worldExtents.x + radius) { worldVox.x = worldExtents.x + radius; }
            if(worldVox.z < -radius) { worldVox.z = -radius; }
            if(worldVox.z > worldExtents.z + radius) { worldVox.z = worldExtents.z + radius ; }

            return worldVox;
        }

        IntVec3 closest = worldVox;
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;

        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return closest;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelOuterEight(pos) == (byte)BLOCKTYPE.AIR)
            {
                return pos + chunk.wsOffset;
            }
        }

        return closest;
    }

    /// <summary>
    /// Fills blocks, which is cleared first, with each voxel in the inclusive box from min to max
    /// that reads above AIR while the voxel directly over it does not. The first pass samples the
    /// box plus one extra layer on top into topBlocksTemp. The second pass walks the same x, z, y
    /// order, so idx + 1 is always the voxel just above idx.
    /// </summary>
    public void GetTopBlocksInBox(IntVec3 min, IntVec3 max, ref List<IntVec3> blocks)
    {
        topBlocksTemp.Clear();
        blocks.Clear();
        IntVec3 pos = new IntVec3();
        max.y++; //expand box to check one block higher to see if the available min positions are top blocks
        for(pos.x = min.x; pos.x <= max.x; pos.x++)
        {
            for (pos.z = min.z; pos.z <= max.z; pos.z++)
            {
                for (pos.y = min.y; pos.y <= max.y; pos.y++)
                {
                    topBlocksTemp.Add(GetWorldVoxel(pos) > (byte)BLOCKTYPE.AIR ? true : false);
                }
            }
        }

        pos = min;
        int idx = 0;
        for (pos.x = min.x; pos.x <= max.x; pos.x++)
        {
            for (pos.z = min.z; pos.z <= max.z; pos.z++)
            {
                for (pos.y = min.y; pos.y <= max.y; pos.y++, idx++)
                {
                    // The extra top layer is only sampled as the voxel above, but idx still
                    // advances past it because the for increment runs on continue. With min.y 5
                    // and max.y 7, each column samples y 5 to 8, tests y 5 to 7 and skips y 8.
                    if(pos.y == max.y) { continue; }

                    if(topBlocksTemp[idx] && !topBlocksTemp[idx + 1])
                    {
                        blocks.Add(pos);
                    }
                }
            }
        }
    }

    //returns all visible top blocks around the vox (within the search dist
    public void GetTopBlocks(IntVec3 worldVox, int searchDist, ref List<IntVec3> blocks)
    {
        // Results are listed nearest first, in orderedOffsets order, up to searchDist.
        blocks.Clear();
        worldVox = ClampWorldVoxelToWorld(worldVox);
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;
        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelTopOuterEight(pos))
            {
                blocks.Add(pos + chunk.wsOffset);
            }
        }
    }

    //returns all visible under blocks around the vox (within the search dist
    public void GetUnderBlocks(IntVec3 worldVox, int searchDist, ref List<IntVec3> blocks)
    {
        // This is the same walk as GetTopBlocks, using the under-block test instead.
        blocks.Clear();
        worldVox = ClampWorldVoxelToWorld(worldVox);
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;
        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelUnderOuterEight(pos))
            {
                blocks.Add(pos + chunk.wsOffset);
            }
        }
    }

    //returns all surface blocks around the vox (within the search dist
    public void GetSurfaceBlocks(IntVec3 worldVox, int searchDist, ref List<IntVec3> blocks, ref List<int> distances)
    {
        // distances stays parallel to blocks: distances[i] is the search distance of blocks[i],
        // and the values never decrease along the list.
        blocks.Clear();
        distances.Clear();
        worldVox = ClampWorldVoxelToWorld(worldVox);
        TerrainChunk chunk = WorldVoxelToChunk(worldVox);
        VoxelContainer container = chunk.voxels;
        IntVec3 localPos = worldVox - chunk.wsOffset;
        IntVec3 pos;

        for (int i = 0; i < orderedOffsets.Length; i++)
        {
            if (orderedOffsets[i].distance > searchDist)
            {
                return;
            }

            pos = localPos + orderedOffsets[i].offset;
            if (container.GetVoxelSurfaceOuterEight(pos))
            {
                blocks.Add(pos + chunk.wsOffset);
                distances.Add(orderedOffsets[i].distance);
            }
        }
    }

    public float GetGroundHeight(Vector3 worldSpace)
    {
        // Scans down from the point's voxel and returns the first solid voxel's y times voxelSize,
        // which is the height of that voxel's lower face; with voxelSize 0.5, a solid voxel at y
        // 12 gives 6. A point above the world walks down through air, and 0 is returned when
        // nothing solid lies above y 0.
        IntVec3 voxel = WorldSpaceToWorldVoxel(worldSpace);
        while (voxel.y > 0)
        {
            if(GetWorldVoxel(voxel) != (byte)BLOCKTYPE.AIR)
            {
                return voxel.y * data.voxelSize;
            }
            voxel.y--;
        }

        return 0;
    }

    //CONVERSIONS
    public IntVec3 WorldSpaceToChunkCoord(Vector3 world_pos)
    {
        // This uses floor, so negative positions map to negative chunk coordinates.
        return new IntVec3(
            Mathf.FloorToInt((world_pos.x * data.invChunkDim.x)),
            Mathf.FloorToInt((world_pos.y * data.invChunkDim.y)),
            Mathf.FloorToInt((world_pos.z * data.invChunkDim.z)));
    }
    public IntVec3 WorldVoxelToChunkCoord(IntVec3 voxel)
    {
        // Integer division truncates toward zero, so this matches floor only for non-negative
        // voxels.
        return new IntVec3(voxel.x / data.chunkDim.x, voxel.y / data.chunkDim.y, voxel.z / data.chunkDim.z);
    }
    public TerrainChunk WorldVoxelToChunk(IntVec3 voxel)
    {
        TerrainChunk chunk;
        // Returns null when the coordinate has no chunk.
        data.allChunks.TryGetValue(WorldVoxelToChunkCoord(voxel), out chunk) ;
        return chunk;
    }
    public IntVec3 WorldSpaceToWorldVoxel(Vector3 pos)
    {
        return new IntVec3(
            Mathf.FloorToInt(pos.x * data.invVoxelSize),
            Mathf.FloorToInt(pos.y * data.invVoxelSize),
            Mathf.FloorToInt(pos.z * data.invVoxelSize));
    }
    public Vector3 WorldVoxelToWorldSpace(IntVec3 pos)
    {
        float vss = data.voxelSize;
        // Returns the voxel's minimum corner in world space, offset by data.halfVoxel.
        return new Vector3(pos.x * vss, pos.y * vss, pos.z * vss) + data.halfVoxel;
    }

    //return the voxel at a particular world position
    public byte GetWorldVoxel(IntVec3 pos)
    {
        //bounds checks
        if(pos.y <= 0) { return (byte)BLOCKTYPE.ROCK; }
        // y 0 and below has already been read as rock; any other voxel outside the world reads as
        // air.
        if (pos.y >= worldExtents.y || pos.x < 0 || pos.x >= worldExtents.x ||
           pos.z < 0 || pos.z >= worldExtents.z)
        {
            return (byte) BLOCKTYPE.AIR;
        }

        IntVec3 chunk_coord = WorldVoxelToChunkCoord(pos);
        // The remainder left after removing the chunk's origin indexes that chunk's voxels, and
        // the allChunks indexer expects every in-world chunk to be present.
        pos -= (chunk_coord * data.chunkDim);
        return data.allChunks[chunk_coord].voxels.GetVoxel(pos);
    }

    public float GetLightValue(Vector3 ws_pos)
    {
        // Out-of-range chunk coordinates, including any position below 0 or above the world, read
        // as full sun level.
        IntVec3 chunk_coord = WorldSpaceToChunkCoord(ws_pos);

        //bounds checks
        if (chunk_coord.x < 0 || chunk_coord.x >= data.chunksAlongX ||
            chunk_coord.y < 0 || chunk_coord.y >= data.chunksAlongY ||
            chunk_coord.z < 0 || chunk_coord.z >= data.chunksAlongZ)
        {
            return TerrainLightManager.SUN_LEVEL;
        }

        TerrainChunk chunk = data.allChunks[chunk_coord];
        return chunk.GetLightValue(chunk.WorldSpaceToLocalVoxel(ws_pos));
    }

    public byte GetLightValueAtWorldVoxel(IntVec3 vox)
    {
        //bounds checks
        if (vox.y <= 0) { return 0; } //light is basically out of the world chunks go from 0-40
        // Outside the world's sides and top is full sun. Inside, the local voxel is turned into an
        // index into the chunk's voxelLighting array.
        if (vox.y >= worldExtents.y || vox.x < 0 || vox.x >= worldExtents.x ||
           vox.z < 0 || vox.z >= worldExtents.z)
        {
            return TerrainLightManager.SUN_LEVEL;
        }

        IntVec3 chunk_coord = WorldVoxelToChunkCoord(vox);
        vox -= (chunk_coord * data.chunkDim);
        return data.allChunks[chunk_coord].voxelLighting[TerrainChunk.PosToLightingIdx(vox)];
    }

    public int GetWaterDepth(Vector3 position)
    {
        // Counts air voxels straight down from the water surface voxel at this x and z, stopping
        // at the first solid one. With waterLevel 10 and voxelSize 1, the scan starts at y 10, and
        // a solid voxel at y 7 gives 3; if maxLength voxels are all air, maxLength is returned.
        position.y = waterLevel;
        IntVec3 pos = WorldSpaceToWorldVoxel(position);
        IntVec3 start = pos;
        int maxLength = (int)(waterLevel / data.voxelSize);
        for(int i = 0; i < maxLength; i++)
        {
            pos.y = start.y - i;
            if(GetWorldVoxel(pos) != (byte)BLOCKTYPE.AIR){
                    return i;
            }
        }

        return maxLength;
    }

    public Vector3 GetHighestPointAtPoint(Vector3 position){
        byte air = (byte)BLOCKTYPE.AIR;
        IntVec3 pos = WorldSpaceToWorldVoxel(position);
        TerrainChunk chunk = WorldVoxelToChunk(pos);
        IntVec3 pos_local = pos - chunk.wsOffset;
        // The scan starts at local y 255 in the chunk holding the point and walks down to the
        // first non-air voxel, stopping at y 0 if none is found. That voxel is returned through
        // WorldVoxelToWorldSpace.
        pos_local.y = 255;
        while (pos_local.y > 0)
        {
            if (chunk.voxels.GetVoxel(pos_local) != air)
            {
                break;
            }
            pos_local.y--;
        }

        //convert back to world space
        pos = pos_local + chunk.wsOffset;
        return WorldVoxelToWorldSpace(pos);
    }

    public IntVec3 ClampWorldVoxelToWorld(IntVec3 v)
    {
        // Each axis is clamped into 0 to extent - 1, the valid voxel range.
        v.x = v.x < 0 ? 0 : (v.x >= worldExtents.x ? worldExtents.x - 1 : v.x);
        v.y = v.y < 0 ? 0 : (v.y >= worldExtents.y ? worldExtents.y - 1 : v.y);
        v.z = v.z < 0 ? 0 : (v.z >= worldExtents.z ? worldExtents.z - 1 : v.z);
        return v;
    }

    public Vector3 ClampPointToWorld(Vector3 point)
    {
        point.x = Mathf.Max(0, point.x);
        // The upper limits stop one voxel short of the world edge, so the point falls in the last
        // voxel instead of past it.
        point.x = Mathf.Min(point.x, wsWorldExtents.x - data.voxelSize);
        point.y = Mathf.Max(0, point.y);
        point.y = Mathf.Min(point.y, wsWorldExtents.y - data.voxelSize);
        point.z = Mathf.Max(0, point.z);
        point.z = Mathf.Min(point.z, wsWorldExtents.z - data.voxelSize);
        return point;
    }

    //returns all 27 neighbor coords from around the given coord in p
    IntVec3[] Get27NeighborChunkCoords(ref IntVec3 p)
    {
        // x is outermost and z innermost, so index 13 is p itself. The coordinates are not
        // bounds-checked and may lie outside the chunk grid.
        IntVec3[] coords = new IntVec3[27];
        uint i = 0;
        //add neighbors
        for (int x = p.x - 1; x <= p.x + 1; x++)
        {
            for (int y = p.y - 1; y <= p.y + 1; y++)
            {
                for (int z = p.z - 1; z <= p.z + 1; z++)
                {
                    coords[i].x = x;
                    coords[i].y = y;
                    coords[i].z = z;
                    i++;
                }
            }
        }

        return coords;
    }

    //call this from the main thread
    public void EnqueueMeshUpdate(TerrainChunk chunk, bool[] submeshes, bool high_priority)
    {
        // Requests for chunks not yet marked readyToMesh are dropped, not deferred;
        // AsyncWaitToMesh sets the flag before its first request.
        if (!chunk.readyToMesh) { return; }
        MeshUpdate update = new MeshUpdate();
        update.chunk = chunk;
        update.submeshes = submeshes;

        lock (meshes_to_update)
        {
            // Meshers only take the head of the list, so a high-priority update is meshed ahead of
            // everything already queued.
            if (high_priority)
            {
                meshes_to_update.AddFirst(update);
            }else{
                meshes_to_update.AddLast(update);
            }          
        }
    }

    //works through the filling queue
    void AsyncChunkFiller()
    {
        int chunks_generated = 0;
        float total_ms = 0;

        try
        {
            while (!stopThreads)
            {
                if (!assets.isLoaded) { Thread.Sleep(10); continue; }
                if (!currentBiome.initialized) { Thread.Sleep(10); continue; }

                TerrainChunk chunk = null;
                lock (chunks_to_fill)
                {
                    // With nothing to fill, the thread waits like the other workers.
                    if (chunks_to_fill.Count <= 0) { Thread.Sleep(10); continue; }

                    // Only the head coordinate is considered, and it is dequeued only once
                    // data.readyChunks holds its chunk. Chunks are therefore filled strictly in
                    // queue order, and a head that is not ready holds back the rest.
                    IntVec3 coord = chunks_to_fill.Peek();
                    if (data.readyChunks.TryGetValue(coord, out chunk))
                    {
                        chunks_to_fill.Dequeue();
                    }
                }

                if (chunk == null) { Thread.Sleep(10); continue; }

                total_ms += currentBiome.GenerateVoxels(chunk);
                
                chunks_generated++;
                
                lock(chunks_to_scatter)
                {
                    // The filled flag is set under the chunks_to_scatter lock, together with the
                    // hand-off; the scatter thread scans this list under the same lock.
                    chunk.terrainVoxelsFilled = true;
                    chunks_to_scatter.Add(chunk);
                }
            }
        }
        catch(System.Exception e)
        {
            // An exception is logged and ends this thread, because the loop runs inside the try.
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    void AsyncChunkMesher()
    {
        // Each mesher thread builds its own MesherData, sized from chunkWidth and chunkHeight /
        // SUBMESHES, so the threads do not share one.
        MesherData mesherData = new MesherData(data.chunkWidth, data.chunkHeight / TerrainData.SUBMESHES);
        try
        {
            while (!stopThreads)
            {
                MeshUpdate update = null;

                lock (meshes_to_update)
                {
                    if (meshes_to_update.Count > 0)
                    {
                        lock (meshes_being_updated)
                        {
                            // Locks are taken in the order meshes_to_update, then
                            // meshes_being_updated. The head is taken only when
                            // meshes_being_updated does not contain it; otherwise the thread
                            // sleeps and tries again.
                            if (!meshes_being_updated.Contains(meshes_to_update.ElementAt(0)))
                            {
                                update = meshes_to_update.ElementAt(0);
                                meshes_to_update.RemoveFirst();
                                meshes_being_updated.Add(update);
                            }
                        }
                    }
                }

                if (update == null) { Thread.Sleep(5); continue; }

                //Regenerate mesh data
                lock (update.chunk.meshLock)
                {
                    // Mesh data and grass positions are built under the chunk's meshLock, and only
                    // flagged submeshes are rebuilt.
                    for (int i = 0; i < update.submeshes.Length; i++)
                    {
                        if (update.submeshes[i])
                        {
                            update.chunk.meshes[i].GenerateMeshData(mesherData);
                        }
                    }

                    //create grass positions while we're here
                    update.chunk.GenerateGrassPositions(GrassScatter.NUM_SETS, seed, voxelSize);
                } //end meshlock

                // The result goes to the main thread, which uploads one update per frame in
                // UpdateChunkActivation.
                lock (meshes_to_upload)
                {
                    meshes_to_upload.Enqueue(update);
                }

                // After a mesh, a chunk without lighting is handed to the lighter. The lighter
                // sets hasLighting when it is done, and later re-meshes of that chunk skip this
                // step.
                if (!update.chunk.hasLighting)
                {
                    lock (chunks_waiting_to_light)
                    {
                        chunks_waiting_to_light.Add(update.chunk);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    void AsyncChunkLighter()
    {
        int chunks_lit = 0;

        try
        {
            while (!stopThreads)
            {

                TerrainChunk chunk = null;

                lock (chunks_waiting_to_light)
                {                    
                    if (chunks_waiting_to_light.Count > 0)
                    {
                        // Picks the waiting chunk nearest the camera by distToCam, which the main
                        // thread refreshes each frame for active chunks. On equal distances, the
                        // later chunk in the list wins.
                        float dist = float.MaxValue;
                        foreach (TerrainChunk c in chunks_waiting_to_light)
                        {
                            if (c.distToCam <= dist)
                            {
                                chunk = c;
                                dist = c.distToCam;
                            }
                        }

                        // The chunk moves from waiting to being lit only if chunks_being_lit does
                        // not already list it.
                        lock (chunks_being_lit)
                        {
                            if (!chunks_being_lit.Contains(chunk))
                            {
                                chunks_waiting_to_light.Remove(chunk);
                                chunks_being_lit.Add(chunk);
                            }
                        }
                    }
                }

                if (chunk == null) { Thread.Sleep(10); continue; }

                chunks_lit++;

                // Sunlight is seeded for the chunk and propagated, then interior blocks get their
                // lighting; terrain_lights is used by this thread alone.
                terrain_lights.AddSunLights(chunk);
                terrain_lights.PropagateLight();
                terrain_lights.SetInteriorBlockLighting(chunk);
                // The chunk's own light is done; its texture waits till its neighbours' are too.
                chunk.hasLighting = true;
                chunk.grassMeshNeedsUpdated = true; //for LOD 0 chunks

                //queue vines updated in the vine generator
                if (vines.chunks != null)
                {
                    lock (vines.chunks)
                    {
                        vines.chunks.Enqueue(chunk);
                    }
                }

                lock (chunk.lightLock)
                {
                    // Each existing neighbour records that this chunk is lit, in that neighbour's
                    // own direction numbering. Slots k and (k + 4) % 8 are opposite, so neighbour
                    // 1 sets its slot 5 and neighbour 6 sets its slot 2.
                    for (int k = 0; k < 8; ++k)
                    {
                        if (chunk.eightNeighbors[k] == null) { continue; }
                        int idx = (k + 4) % 8; //the direction from neighbor at k -> this
                        chunk.eightNeighbors[k].neighborIsLit[idx] = true; //set the flags on this shared neighbors
                    }
                }


                //make sure not to queue up the texture generation too many times
                lock (lighting_to_upload)
                {
                    // Every existing neighbour is queued for a texture rebuild unless it is
                    // already queued, because this chunk may have been the last of its neighbours
                    // to be lit. The chunk itself is queued afterwards, in a second lock, with no
                    // duplicate check.
                    for (int i = 0; i < 8; i++)
                    {
                        if (chunk.eightNeighbors[i] == null) { continue; }
                        if (!lighting_to_upload.Contains(chunk.eightNeighbors[i]))
                        {
                            lighting_to_upload.Enqueue(chunk.eightNeighbors[i]);
                        }
                    }
                }

                lock (lighting_to_upload)
                {
                    lighting_to_upload.Enqueue(chunk);
                }
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    //world objects
    void AsyncScatterAssets()
    {
        try
        {
            while (!stopThreads)
            {
                TerrainChunk chunk = null;

                //find a chunk with neighbors that are done with ground gen
                lock (chunks_to_scatter)
                {
                    // Takes the first chunk, in list order, whose neighbours have finished terrain
                    // filling.
                    foreach (TerrainChunk waiting_chunk in chunks_to_scatter)
                    {
                        if (waiting_chunk.NeighborTerrainFilled())
                        {
                            chunk = waiting_chunk;
                            break;
                        }
                    }
                }

                if (chunk == null) { Thread.Sleep(10); continue; }

                // The chunk stays in chunks_to_scatter while it is processed; only one scatter
                // thread is started, so it cannot be picked twice.
                currentBiome.PostGenerateVoxels(chunk);                
                chunk.allVoxelsFilled = true; //pass flag to global voxel filler thread

                lock(chunks_to_scatter)
                {
                    chunks_to_scatter.Remove(chunk);
                }

                // The chunk is added to chunks_after_scatter only after it has been removed from
                // chunks_to_scatter, using separate locks.
                lock (chunks_after_scatter)
                {
                    chunks_after_scatter.Add(chunk);
                }
            }
        }catch(System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    //Waits for neighbours to be complete before scattering enemies and plants then mesing
    void AsyncWaitToMesh()
    {
        try
        {
            while (!stopThreads)
            {
                TerrainChunk chunk = null;
                lock (chunks_after_scatter)
                {
                    foreach (TerrainChunk waiting_chunk in chunks_after_scatter)
                    {
                        if (waiting_chunk.NeighborScatteringDone())
                        {
                            chunk = waiting_chunk;
                            break;
                        }
                    }
                }
                if (chunk == null) { Thread.Sleep(10); continue; }

                //create chunk optimization data
                chunk.voxels.InitializeSurfaceBlockState();

                //run final chunk effects that require voxel data
                currentBiome.RunFinalGenerators(chunk);
                
                //queue to async mesh thread
                bool[] submeshes = new bool[TerrainData.SUBMESHES];
                // A chunk's first mesh always builds every submesh.
                for(int i = 0; i < TerrainData.SUBMESHES; i++)
                {
                    submeshes[i] = true;
                }
                // readyToMesh must be set before EnqueueMeshUpdate, which drops requests for
                // chunks without it. From here on, other code can also queue re-meshes of this
                // chunk.
                chunk.readyToMesh = true;
                EnqueueMeshUpdate(chunk, submeshes, false);

                lock (chunks_after_scatter)
                {
                    chunks_after_scatter.Remove(chunk);
                }
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    void OnDrawGizmos()
    {
        if (drawCollision)
        {
            collision.DrawDebug();
        }
    }
}
