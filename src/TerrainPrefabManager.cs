/*
 * Places prefabs in voxel terrain chunks. When a chunk is offered, AddPrefabSeedsToChunk rolls
 * each configured prefab against its chance and queues one TerrainPrefabSeed per instance to
 * place. Update then spreads up to 1000 placement attempts per frame across the queue in
 * round-robin order. Each attempt either spawns at once at the chunk corner, or samples one random
 * voxel and checks its material, an open neighbour face and a clear volume. A seed leaves the
 * queue once it has spawned or after 10000 tries, and the set of prefabs is chosen once, in Awake,
 * from the terrain's biome.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using radium;

/// <summary>
/// Axis-aligned voxel box tagged with a material, with bounds narrowed to bytes.
/// </summary>
public struct VoxelAABB
{
    public ByteVec3 min, max;
    public byte material;

    /// <summary>
    /// Converts both corners through ByteVec3's IntVec3 constructor, so each component is held in
    /// the range ByteVec3 can store.
    /// </summary>
    public VoxelAABB(IntVec3 in_min, IntVec3 in_max, byte in_mat)
    {
        min = new ByteVec3(in_min);
        max = new ByteVec3(in_max);
        material = in_mat;
    }
    
    /// <summary>
    /// Bounds are inclusive on every axis: a box with min (0,0,0) and max (2,2,2) contains (2,2,2)
    /// but not (3,0,0).
    /// </summary>
    public bool Contains(IntVec3 pos)
    {
        return( pos.x <= max.x && pos.x >= min.x &&
                pos.y <= max.y && pos.y >= min.y &&
                pos.z <= max.z && pos.z >= min.z);
    }
}

/// <summary>
/// One pending placement of one prefab in one chunk, advanced one random attempt per CheckNextSpot
/// call until it spawns or the manager drops it.
/// </summary>
public class TerrainPrefabSeed
{
    public TerrainPrefabSeedSettings settings;
    public TerrainChunk chunk;
    public TerrainManager terrain;
    
    public bool seedPlanted;
    public int numTries;

    /// <summary>
    /// World voxel coordinate of the chunk's corner, added to chunk-local positions so the
    /// clear-volume test can read neighbouring chunks.
    /// </summary>
    private IntVec3 chunk_origin;
    private IntVec3 origin = new IntVec3();
    private Vector3 pos;

    private int w;
    private VoxelContainer voxels;
    private byte air;
    private byte mat;

    /// <summary>
    /// Vertical sampling band in chunk-local voxels, truncated from the settings' float
    /// heightRange.
    /// </summary>
    private int y_min, y_max;
    IntVec3 v = new IntVec3();

    /// <summary>
    /// Scene parent for every spawned prefab, looked up by root path on each construction.
    /// </summary>
    Transform PREFABS;

    public TerrainPrefabSeed()
    {
        terrain = TerrainManager.instance;
        PREFABS = GameObject.Find("/PREFABS").transform;
    }

    /// <summary>
    /// Must run before CheckNextSpot, because the constructor leaves chunk and settings unset. It
    /// also resets the try counter and planted flag, so a seed object starts each assignment fresh.
    /// </summary>
    public void AssignToChunkAndPrefab(TerrainChunk inChunk, ref TerrainPrefabSeedSettings p)
    {
        settings = p;
        chunk = inChunk;

        // For example, chunkCoord (2,0,1) with chunkWidth 32 gives a corner of (64,0,32).
        chunk_origin = chunk.chunkCoord * terrain.data.chunkWidth;

        w = chunk.voxels.width;
        voxels = chunk.voxels;

        y_min = (int)settings.heightRange.x;
        y_max = (int)settings.heightRange.y;

        numTries = 0;
        seedPlanted = false;
    }

    /// <summary>
    /// Working vectors are kept as fields and overwritten on every call rather than declared inside
    /// the method.
    /// </summary>
    IntVec3 start = new IntVec3(), end = new IntVec3(), b = new IntVec3(), t = new IntVec3();
    /// <summary>
    /// Makes one placement attempt. Every early return leaves seedPlanted false, so the manager's
    /// Update calls this again later and the tries add up toward its 10000 limit.
    /// </summary>
    public void CheckNextSpot()
    {
        if(seedPlanted)
        {
            return;
        }

        // Counted before any test, so even a spawnAnywhere attempt counts as one try.
        numTries++;

        // no need to check position for each individual prefab if it can spawn anywhere in the chunk
        if (settings.spawnAnywhere)
        {
            // Spawns at the chunk's voxel origin, so spawnAnywhere prefabs always land on the
            // first attempt.
            pos = chunk.VoxelToWorldSpace(IntVec3.Zero());
            Spawn(pos);
            return;
        }

        // Integer Random.Range excludes its maximum: x and z fall in 0..w-1, and heightRange
        // (10,128) gives y in 10..127.
        origin.Set(UnityEngine.Random.Range(0, w),
                   UnityEngine.Random.Range(y_min, y_max),
                   UnityEngine.Random.Range(0, w));

        mat = voxels.GetVoxel(origin);
        // The sampled voxel must be one of the materials the prefab may sit on.
        if (!settings.foundOn.HasType(mat))
        {
            return;
        }

        // check if has the correct faces nearby
        bool found_direction = false;
        Direction found = new Direction();
        // Directions are tried in list order and the first neighbour that equals air wins, so list
        // order decides which face the prefab attaches to.
        foreach(Direction d in settings.directions)
        {
            v = origin + d.AsIntVec3();
            if (voxels.GetVoxelOuterFour(v) == air)
            {
                found_direction = true;
                found = d;
                break;
            }
        }
        if(!found_direction)
        {
            return;
        }

        // check if volume is clear
        bool is_clear = true;
        // World coordinate of the open neighbour cell, used as the anchor of the prefab's
        // footprint.
        b = chunk_origin + origin + found.AsIntVec3();
        // Footprint corners are inclusive offsets from the anchor. If end is below start on any
        // axis, the loop over that axis runs zero times and the volume counts as clear.
        start = b + settings.min;
        end = b + settings.max;

        t.x = start.x;
        while(is_clear && t.x <= end.x)
        {
            t.y = start.y;
            while(is_clear && t.y <= end.y)
            {
                t.z = start.z;
                // The break only leaves the z loop; is_clear then stops the y and x loops on their
                // next condition check.
                while (t.z <= end.z)
                {
                    // stop checking as soon as the volume is found not to be empty
                    if (terrain.GetWorldVoxel(t) != air)
                    {
                        is_clear = false;
                        break;
                    }

                    t.z++;
                }
                t.y++;
            }
            t.x++;
        }

        if (!is_clear)
        {
            return;
        }

        // if found spot, spawn prefab on spot
        Vector3 offset = found.VoxelOffset(terrain.voxelSize);
        // Places the prefab at the sampled voxel shifted toward the open face by the direction's
        // offset in world units.
        pos = chunk.VoxelToWorldSpace(origin) + offset;
        Spawn(pos);
    }

    /// <summary>
    /// Instantiates with no rotation and files the object under the PREFABS parent. SetActive(true)
    /// ensures the copy is active whatever state the source prefab was in.
    /// </summary>
    void Spawn(Vector3 pos)
    {
        GameObject obj = GameObject.Instantiate(settings.prefab, pos, Quaternion.identity) as GameObject;
        obj.transform.SetParent(PREFABS);
        obj.SetActive(true);                  // make active

        // Marks the seed finished; the manager's Update removes it from the queue when it sees
        // this flag.
        seedPlanted = true;
    }
}

/// <summary>
/// Owns the biome's prefab settings and the queue of pending seeds, and feeds the queue a fixed
/// number of attempts per frame.
/// </summary>
public class TerrainPrefabManager : MonoBehaviour
{
    TerrainManager terrain;
    List<TerrainPrefabSeedSettings> prefabs;
    List<TerrainPrefabSeed> seeds;
    /// <summary>
    /// Holds seeds to remove after the attempt loop, because the loop indexes seeds by its current
    /// count.
    /// </summary>
    List<TerrainPrefabSeed> tempExpiredSeeds;
    int currentSeed;

    Vox.mat[] allGrass, allGrassAndSnow,
              allEvergreen, allNonEvergreenFoliage;

    /// <summary>
    /// Counts failed food rolls across every chunk processed so far; it is used to grant a
    /// compensating spawn.
    /// </summary>
    int failedFood;

    /// <summary>
    /// Order matters here: the material lists must exist before the biome sets read their lengths,
    /// and bounds are scaled only after all settings exist. conv turns world units into voxels; for
    /// example, voxelSize 0.5 gives conv 2.
    /// </summary>
    void Awake()
    {
        terrain = TerrainManager.instance;

        prefabs = new List<TerrainPrefabSeedSettings>();
        seeds = new List<TerrainPrefabSeed>(1000);
        tempExpiredSeeds = new List<TerrainPrefabSeed>(50);

        GenerateBlockLists();
        CreateScatterSetsForBiome();

        // sets the right scale for spawning prefabs
        float voxelSize = terrain.voxelSize;
        float conv = (1.0f / voxelSize);

        foreach (TerrainPrefabSeedSettings p in prefabs)
        {
            p.SetMinMaxBounds(conv);
            p.SetDirectionsList();
        }
    }

    /// <summary>
    /// Pairs each enum value by index with the Vox flag tables: types[i] is taken when the flag at
    /// i is set.
    /// </summary>
    void GenerateBlockLists()
    {
        Vox.mat[] types = (Vox.mat[])System.Enum.GetValues(typeof(Vox.mat));

        List<Vox.mat> _list = new List<Vox.mat>();
        for(int i = 0; i < types.Length; i++)
        {
            if(Vox.grass[i])
            {
                _list.Add(types[i]);
            }
        }
        allGrass = _list.ToArray();

        allGrassAndSnow = new Vox.mat[allGrass.Length + 1];
        for(int i = 0; i < allGrass.Length; i++)
        {
            allGrassAndSnow[i] = allGrass[i];
        }
        // Snow is appended as the last entry after every grass material.
        allGrassAndSnow[allGrassAndSnow.Length - 1] = Vox.mat.SNOW;

        List<Vox.mat> _list2 = new List<Vox.mat>();
        for (int i = 0; i < types.Length; i++)
        {
            if (Vox.evergreen[i])
            {
                _list2.Add(types[i]);
            }
        }
        allEvergreen = _list2.ToArray();

        List<Vox.mat> _list3 = new List<Vox.mat>();
        // Keeps materials that are transparent but not evergreen. The loop runs over the length of
        // Vox.transparent and indexes types with the same i.
        for (int i = 0; i < Vox.transparent.Length; i++)
        {
            if(!Vox.transparent[i])
            {
                continue;
            }

            if(Vox.evergreen[i])
            {
                continue;
            }

            _list3.Add(types[i]);
        }
        allNonEvergreenFoliage = _list3.ToArray();
    }

    /// <summary>
    /// Gives each frame up to 1000 attempts in round robin. With fewer seeds than that, the same
    /// seed is tried several times in one frame; for example, 3 seeds get about 333 tries each.
    /// </summary>
    void Update()
    {
        if(seeds.Count <= 0)
        {
            return;
        }

        // calculate number of checks to assess
        int calcsPerTick = 1000;
        tempExpiredSeeds.Clear();

        for (int i = 0; i < calcsPerTick; i++)
        {
            // The modulo keeps the index inside the list even though currentSeed keeps growing
            // across frames and the list shrinks.
            TerrainPrefabSeed thisSeed = seeds[currentSeed % seeds.Count];
            thisSeed.CheckNextSpot();
            currentSeed++;

            // A planted seed that is visited again in the same frame is added again. For a
            // repeated entry, Remove finds nothing on its later calls.
            if (thisSeed.seedPlanted || thisSeed.numTries >= 10000)
            {
                tempExpiredSeeds.Add(thisSeed);
            }
        }

        foreach(TerrainPrefabSeed s in tempExpiredSeeds)
        {
            seeds.Remove(s);
        }
    }
    
    /// <summary>
    /// Each biome adds its actor seeds with per-thousand chances and then the shared static set. An
    /// unknown biome only logs, so prefabs stays empty and the second error also fires.
    /// </summary>
    void CreateScatterSetsForBiome()
    {
        switch (terrain.biome)
        {
            case BiomeEnum.FLORID_VALE:
                AddBonePacks(60);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddStaticPrefabs();
                break;
            case BiomeEnum.FLORID_PEAKS:
                AddBonePacks(50);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddBoneKnights(10);
                AddStaticPrefabs();
                break;
            case BiomeEnum.GOLDEN_FOREST:
                AddBonePacks(50);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(15);
                AddBoneKnights(15);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            case BiomeEnum.GOLDEN_WASTE:
                AddBonePacks(50);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(15);
                AddBoneKnights(15);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            case BiomeEnum.MOTTLED_SWAMP:
                AddBonePacks(40);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(10);
                AddBoneKnights(10);
                AddVileShaman(10);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            case BiomeEnum.MOTTLED_SLAG:
                AddBonePacks(40);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(10);
                AddBoneKnights(10);
                AddVileShaman(10);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            case BiomeEnum.SINKING_WOOD:
                AddBonePacks(40);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(10);
                AddBoneKnights(10);
                AddVileShaman(10);
                AddNoxiousWisps(10);
                // This biome is the only one that gives root boils a literal chance instead of
                // RI.COMMON_HAZARD.
                AddRootBoils(200);
                AddStaticPrefabs();
                break;
            case BiomeEnum.SINKING_CLIFFS:
                AddBonePacks(40);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(10);
                AddBoneKnights(10);
                AddVileShaman(15);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            case BiomeEnum.GASPING_BURROWS:
                AddBonePacks(40);
                AddWaspets(10);
                AddSpinefish(300);
                AddWardens(10);
                AddHellBats(15);
                AddBoneKnights(15);
                AddVileShaman(15);
                AddNoxiousWisps(10);
                AddRootBoils(RI.COMMON_HAZARD);
                AddStaticPrefabs();
                break;
            default:
                Debug.LogError("Warning! Unknown biome in prefab manager.");
                break;
        }

        if(prefabs.Count == 0)
        {
            Debug.LogError("Warning! Biome has no associated prefabs.");
        }
    }


    /// <summary>
    /// Actor seeders below all use spawnAnywhere, so each spawns at the chunk corner on its first
    /// attempt. numPerChunk's x and z are the inclusive minimum and maximum count per chunk.
    /// </summary>
    void AddRootBoils(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/root_boil_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddBoneKnights(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/hell_knight_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddBonePacks(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/bones_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        // Between 2 and 5 packs per successful roll, since the count is drawn from Range(x, z +
        // 1).
        s.numPerChunk.Set(2, 5);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddWardens(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/warden_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddNoxiousWisps(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/noxious_wisp_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddHellBats(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/hell_bat_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddVileShaman(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/vile_shaman_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }
    
    void AddWaspets(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/waspet_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddSpinefish(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/spinefish_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(2, 5);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddSilkenMother(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/silken_mother_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        // A minimum of 0 means a successful roll can still queue no seed.
        s.numPerChunk.Set(0, 2);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    void AddBloat(int chanceInChunk)
    {
        TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(1);
        s.SetPrefab("terrain_prefabs/actors/bloat_seed");
        s.chanceInChunkPerThousand = chanceInChunk;
        s.numPerChunk.Set(1, 1);
        s.spawnAnywhere = true;
        prefabs.Add(s);
    }

    /// <summary>
    /// Adds the food and hazard placements. Several settings are given the same material array
    /// instance, so writing into one's foundOn.types changes the others.
    /// </summary>
    void AddStaticPrefabs()
    {
        // Relies on the declared order of BiomeEnum: only biomes declared at or after GOLDEN_WASTE
        // get scorched peppers.
        if(terrain.biome >= BiomeEnum.GOLDEN_WASTE)
        {
            TerrainPrefabSeedSettings s = new TerrainPrefabSeedSettings(allGrassAndSnow.Length);
            s.SetPrefab("terrain_prefabs/static/scorched_peppers_prefab");
            s.chanceInChunkPerThousand = RI.NORMAL_FOOD;
            s.numPerChunk.Set(1, 1);
            s.heightRange.Set(50.0f, 255.0f);
            s.foundOn.types = allGrassAndSnow;
            s.foodSeed = true;
            prefabs.Add(s);
        }

        TerrainPrefabSeedSettings s1 = new TerrainPrefabSeedSettings(allGrass.Length);
        s1.SetPrefab("terrain_prefabs/static/ripe_cob_prefab");
        s1.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s1.numPerChunk.Set(1, 1);
        s1.heightRange.Set(10.0f, 128.0f);
        s1.foundOn.types = allGrass;
        s1.foodSeed = true;
        prefabs.Add(s1);

        TerrainPrefabSeedSettings s2 = new TerrainPrefabSeedSettings(allGrass.Length);
        s2.SetPrefab("terrain_prefabs/static/juicy_root_prefab");
        s2.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s2.numPerChunk.Set(1, 1);
        s2.heightRange.Set(10.0f, 128.0f);
        s2.foundOn.types = allGrass;
        s2.foodSeed = true;
        prefabs.Add(s2);

        TerrainPrefabSeedSettings s3 = new TerrainPrefabSeedSettings(allGrass.Length);
        s3.SetPrefab("terrain_prefabs/static/squash_prefab");
        s3.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s3.numPerChunk.Set(1, 1);
        s3.heightRange.Set(10.0f, 128.0f);
        s3.foundOn.types = allGrass;
        s3.foodSeed = true;
        prefabs.Add(s3);

        TerrainPrefabSeedSettings s9 = new TerrainPrefabSeedSettings(allGrassAndSnow.Length);
        s9.SetPrefab("terrain_prefabs/static/puffed_beans_prefab");
        s9.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s9.numPerChunk.Set(1, 1);
        s9.heightRange.Set(60.0f, 255.0f);
        s9.foundOn.types = allGrassAndSnow;
        s9.foodSeed = true;
        prefabs.Add(s9);

        // The golden biomes get their own cherry chance.
        int cherriesChance = RI.LUCENT_CHERRIES;
        if (terrain.biome == BiomeEnum.GOLDEN_FOREST || terrain.biome == BiomeEnum.GOLDEN_WASTE)
        {
            cherriesChance = RI.LUCENT_CHERRIES_GOLDEN;
        }

        TerrainPrefabSeedSettings s4 = new TerrainPrefabSeedSettings(allNonEvergreenFoliage.Length);
        s4.SetPrefab("terrain_prefabs/static/lucent_cherry_prefab");
        s4.chanceInChunkPerThousand = cherriesChance;
        s4.numPerChunk.Set(1, 1);
        s4.heightRange.Set(10.0f, 255.0f);
        s4.foundOn.types = allNonEvergreenFoliage;
        // Cherries attach below non-evergreen foliage, with a manual footprint whose max y of -1
        // lies below its min y of 0.
        s4.orientation = Orientation.BELOW;
        s4.manualMinMax = true;
        s4.min = IntVec3.Zero();
        s4.max = new IntVec3(0, -1, 0);
        s4.foodSeed = true;
        prefabs.Add(s4);

        TerrainPrefabSeedSettings s5 = new TerrainPrefabSeedSettings(allGrass.Length);
        s5.SetPrefab("terrain_prefabs/static/wild_bulb_prefab");
        s5.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s5.numPerChunk.Set(1, 1);
        s5.heightRange.Set(10.0f, 128.0f);
        s5.foundOn.types = allGrass;
        s5.foodSeed = true;
        prefabs.Add(s5);

        TerrainPrefabSeedSettings s6 = new TerrainPrefabSeedSettings(1);
        s6.SetPrefab("terrain_prefabs/static/rye_prefab");
        s6.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s6.numPerChunk.Set(1, 1);
        s6.heightRange.Set(10.0f, 128.0f);
        // Assigning the array replaces the one-slot array made by the constructor, so every grass
        // material applies.
        s6.foundOn.types = allGrass;
        s6.foodSeed = true;
        prefabs.Add(s6);

        TerrainPrefabSeedSettings s7 = new TerrainPrefabSeedSettings(allEvergreen.Length);
        s7.SetPrefab("terrain_prefabs/static/peppy_acorn_prefab");
        s7.chanceInChunkPerThousand = RI.PEPPY_ACORNS;
        s7.numPerChunk.Set(1, 1);
        s7.heightRange.Set(15.0f, 255.0f);
        s7.foundOn.types = allEvergreen;
        s7.orientation = Orientation.ONTOP;
        s7.foodSeed = true;
        prefabs.Add(s7);

        TerrainPrefabSeedSettings s8 = new TerrainPrefabSeedSettings(1);
        s8.SetPrefab("terrain_prefabs/static/blood_cap_prefab");
        s8.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s8.numPerChunk.Set(1, 1);
        s8.heightRange.Set(10.0f, 55.0f);
        // Writes into the single slot made by the constructor argument, so the only material is
        // basalt.
        s8.foundOn.types[0] = Vox.mat.BASALT;
        s8.foodSeed = true;
        prefabs.Add(s8);

        // Three slots, filled in the next lines with the three rock materials.
        TerrainPrefabSeedSettings s10 = new TerrainPrefabSeedSettings(3);
        s10.SetPrefab("terrain_prefabs/static/briny_moss_prefab");
        s10.chanceInChunkPerThousand = RI.BRINY_MOSS;
        s10.numPerChunk.Set(1, 1);
        s10.heightRange.Set(10.0f, 100.0f);
        s10.foundOn.types[0] = Vox.mat.BASALT;
        s10.foundOn.types[1] = Vox.mat.GRANITE;
        s10.foundOn.types[2] = Vox.mat.DARK_GRANITE;
        s10.orientation = Orientation.BELOW;
        s10.manualMinMax = true;
        s10.min = IntVec3.Zero();
        s10.max = new IntVec3(0, -1, 0);
        s10.foodSeed = true;
        prefabs.Add(s10);


        TerrainPrefabSeedSettings s11 = new TerrainPrefabSeedSettings(1);
        s11.SetPrefab("terrain_prefabs/static/gurgleweed_prefab");
        s11.chanceInChunkPerThousand = RI.GURGLEWEEDS;
        s11.numPerChunk.Set(1, 1);
        s11.heightRange.Set(0.0f, 5.0f);
        s11.foundOn.types[0] = Vox.mat.SAND;
        s11.orientation = Orientation.ONTOP;
        s11.foodSeed = true;
        prefabs.Add(s11);

        TerrainPrefabSeedSettings s12 = new TerrainPrefabSeedSettings(1);
        s12.SetPrefab("terrain_prefabs/static/retch_cap_prefab");
        s12.chanceInChunkPerThousand = RI.NORMAL_FOOD;
        s12.numPerChunk.Set(1, 1);
        s12.heightRange.Set(10.0f, 55.0f);
        s12.foundOn.types[0] = Vox.mat.BASALT;
        // Unlike the other food entries, foodSeed is not set here, so this prefab never gets a
        // compensating spawn.
        prefabs.Add(s12);

        // hazards (kept in the same static prefab manager array for ease)

        TerrainPrefabSeedSettings s13 = new TerrainPrefabSeedSettings(allGrass.Length);
        s13.SetPrefab("terrain_prefabs/actors/dark_rose_bush_prefab");
        s13.chanceInChunkPerThousand = RI.COMMON_HAZARD;
        s13.numPerChunk.Set(1, 2);
        s13.heightRange.Set(10.0f, 250.0f);
        s13.foundOn.types = allGrass;
        prefabs.Add(s13);

        TerrainPrefabSeedSettings s14 = new TerrainPrefabSeedSettings(1);
        s14.SetPrefab("terrain_prefabs/actors/dark_spikes_seeder");
        s14.chanceInChunkPerThousand = RI.COMMON_HAZARD;
        s14.numPerChunk.Set(1, 2);
        s14.spawnAnywhere = true;
        prefabs.Add(s14);
    }

    /// <summary>
    /// Runs at most once per non-empty chunk, guarded by hasPrefabs, which is set at the end. It
    /// only queues seeds; placement happens later in Update.
    /// </summary>
    public void AddPrefabSeedsToChunk(TerrainChunk chunk)
    {
        if ((chunk.isEmpty) || (chunk.hasPrefabs))
        {
            return;
        }

        // Reseeds Unity's shared generator from the chunk coordinate and world seed. The rolls
        // below then repeat for the same chunk and world, given the same prefab list, and the
        // seeds' later random sampling starts from this state too.
        UnityEngine.Random.seed = chunk.chunkCoord.GetHashCode() + terrain.seed;

        // check each prefab is generated here
        for (int i = 0; i < prefabs.Count; i++)
        {
            TerrainPrefabSeedSettings p = prefabs[i];
            // res spans 0..1000 inclusive. A chance of 60 succeeds when res is 0..60, which is 61
            // of 1001 outcomes, and a chance of 0 still succeeds when res is 0.
            int res = UnityEngine.Random.Range(0, 1001);
            if (p.chanceInChunkPerThousand >= res)
            {
                int numThisType = UnityEngine.Random.Range(p.numPerChunk.x, p.numPerChunk.z + 1);
                for (int j = 0; j < numThisType; j++)
                {
                    TerrainPrefabSeed s = new TerrainPrefabSeed();
                    // Each queued seed is assigned before it is added, because CheckNextSpot reads
                    // the chunk and settings it stores.
                    s.AssignToChunkAndPrefab(chunk, ref p);
                    seeds.Add(s);
                }
            }
            else
            {
                // if was food but the chance wasn't right, check if should be compensated
                if (p.foodSeed && failedFood >= 25)
                {
                    int spawnFreeFoodAmt = UnityEngine.Random.Range(p.numPerChunk.x, p.numPerChunk.z + 1);
                    for(int j = 0; j < spawnFreeFoodAmt; j++)
                    {
                        TerrainPrefabSeed s = new TerrainPrefabSeed();
                        s.AssignToChunkAndPrefab(chunk, ref p);
                        seeds.Add(s);
                    }

                    failedFood = 0;
                }
                else if (p.foodSeed)
                {
                    failedFood++;
                }
            }
        }

        chunk.hasPrefabs = true;
    }
}
