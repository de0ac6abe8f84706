using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// The world generator. Ground comes from noise heights, with sand at and under the water line,
/// cliff stone on steep slopes, snow above the snow line and, elsewhere, the top material of the
/// colour region (RED, GREEN, BLUE) that a second noise gives. Caves are worms of sphere stamps;
/// landmarks flatten the ground around them; the scatter sets and landmarks of ScatterSets are then
/// stamped in. Everything is a pure function of the seed and the coordinates, and every chunk
/// writes only its own voxels (it also draws in what its neighbours' caves and models reach into
/// it), so a seed gives the same world whatever order the threads take the chunks in.
/// The subclasses give the ground's shape and materials; Biome.cs holds the display names.
/// </summary>
public abstract partial class Biome
{
    public ScatterSets assets;
    public volatile bool initialized = false;

    // ground shape, in voxels
    protected float baseHeight = 24;
    protected float hillHeight = 14, hillScale = 90;
    protected float peakHeight = 60, peakScale = 220, peakPower = 1.5f;
    protected float terrace = 0;       // > 0 gives plateaus this many voxels apart
    protected float regionScale = 300;
    protected int cliffSlope = 3;      // a rise of this much to a side neighbour bares the stone
    protected int snowLine = 0;        // 0 for none
    protected int cavesPerChunk = 1;

    // materials: the top of each colour region (RED, GREEN, BLUE), under it, cliffs and deep rock
    protected Vox.mat[] regionTops = { Vox.mat.DRY_GRASS, Vox.mat.GRASS, Vox.mat.GRASS };
    protected Vox.mat subMat = Vox.mat.DIRT;
    protected Vox.mat cliffMat = Vox.mat.GRANITE;
    protected Vox.mat deepMat = Vox.mat.DARK_GRANITE;
    protected Vox.mat beachMat = Vox.mat.SAND;
    protected Vox.mat edgeMat = Vox.mat.AIR;   // top of slopes just short of a cliff, AIR for none

    protected List<IVoxelGenerator> finalGenerators = new List<IVoxelGenerator>();

    protected TerrainManager terrain;
    TerrainData data;
    int seed, waterLine, width, height;
    Vector2[] noiseOffsets = new Vector2[3];
    CaveStampVoxel[] caveStamp;   // a ball of radius MAX_CAVE_RADIUS, nearest voxels first
    const int MAX_CAVE_RADIUS = 5;

    struct Placement
    {
        public IntVec3 origin, min, max;
        public int set, model;
        public Direction dir;
    }
    struct Worm
    {
        public IntVec3 centre;
        public int radius;
    }
    Dictionary<IntVec3, List<Placement>> placements = new Dictionary<IntVec3, List<Placement>>();  // scatter thread only
    Dictionary<IntVec3, List<Worm>> worms = new Dictionary<IntVec3, List<Worm>>();                 // fill thread only
    Dictionary<VoxelModel, IntVec3[]> modelBounds = new Dictionary<VoxelModel, IntVec3[]>();
    List<LandmarkVoxelAssetSet> placed = new List<LandmarkVoxelAssetSet>();   // landmarks with a location

    protected Biome(TerrainManager in_terrain)
    {
        terrain = in_terrain;
        data = in_terrain.data;
        assets = in_terrain.assets;
        // Resources are read on the main thread; the fill thread waits for assets.isLoaded.
        assets.LoadVoxelModels();
        if (Application.isEditor && terrain.printGenerationStats)
        {
            finalGenerators.Add(new DebugStructuresGenerator());
        }
    }

    //thread: noise offsets, cave stamp, model bounds and landmark locations
    public void GenerateBiomeData()
    {
        try
        {
            seed = terrain.seed;
            waterLine = terrain.waterBlockLevel;
            width = data.chunkWidth;
            height = data.chunkHeight;
            System.Random rng = new System.Random(seed);
            for (int i = 0; i < noiseOffsets.Length; i++)
            {
                noiseOffsets[i] = new Vector2((float)rng.NextDouble() * 256f, (float)rng.NextDouble() * 256f);
            }

            List<CaveStampVoxel> ball = new List<CaveStampVoxel>();
            IntVec3 p = new IntVec3();
            for (p.x = -MAX_CAVE_RADIUS; p.x <= MAX_CAVE_RADIUS; p.x++)
                for (p.y = -MAX_CAVE_RADIUS; p.y <= MAX_CAVE_RADIUS; p.y++)
                    for (p.z = -MAX_CAVE_RADIUS; p.z <= MAX_CAVE_RADIUS; p.z++)
                    {
                        CaveStampVoxel v = new CaveStampVoxel();
                        v.pos = p;
                        v.distToOrigin = p.AsVector3().magnitude;
                        if (v.distToOrigin <= MAX_CAVE_RADIUS) { ball.Add(v); }
                    }
            ball.Sort((a, b) => a.distToOrigin.CompareTo(b.distToOrigin));
            caveStamp = new VoxelStamp(ball).voxels;

            foreach (ScatterSet set in assets.scatterSets)
            {
                foreach (VoxelModel m in set.models) { AddBounds(m); }
            }
            foreach (LandmarkVoxelAssetSet l in assets.landmarks)
            {
                AddBounds(l.voxelModel);
                float depth = Mathf.Lerp(l.depthMinMax.x, l.depthMinMax.y, (float)rng.NextDouble());
                float side = Mathf.Lerp(l.widthMinMax.x, l.widthMinMax.y, (float)rng.NextDouble());
                if (l.useDebugLocation) { depth = 0.1f; side = 0.5f; }
                int x = (int)(depth * terrain.worldExtents.x);
                int z = (int)(side * terrain.worldExtents.z);
                // landmarks placed earlier have flattened the ground already; one whose model would
                // reach past the world's top is sunk until it fits
                int y = l.placeOnSurface ? GroundHeight(x, z) : waterLine;
                l.location = new IntVec3(x, Mathf.Min(y, height - 1 - l.offset.y - modelBounds[l.voxelModel][1].y), z);
                placed.Add(l);
            }
            initialized = true;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    void AddBounds(VoxelModel m)
    {
        IntVec3 min = IntVec3.Zero(), max = IntVec3.Zero();
        foreach (VoxelModel.ModelVoxel v in m.voxels)
        {
            for (int a = 0; a < 3; a++)
            {
                min[a] = Mathf.Min(min[a], v.pos[a]);
                max[a] = Mathf.Max(max[a], v.pos[a]);
            }
        }
        modelBounds[m] = new IntVec3[] { min, max };
    }

    //GROUND
    float Fbm(float x, float z, float scale, Vector2 offset)
    {
        float sum = 0, amp = 1, norm = 0;
        for (int o = 0; o < 3; o++, amp *= 0.5f, scale *= 0.5f)
        {
            sum += amp * Mathf.PerlinNoise(x / scale + offset.x, z / scale + offset.y);
            norm += amp;
        }
        return sum / norm;
    }

    int NaturalHeight(int x, int z)
    {
        float h = baseHeight + (Fbm(x, z, hillScale, noiseOffsets[0]) - 0.5f) * 2f * hillHeight;
        float peak = Mathf.Clamp01((Fbm(x, z, peakScale, noiseOffsets[1]) - 0.45f) / 0.2f);
        h += Mathf.Pow(peak, peakPower) * peakHeight;
        if (terrace > 0 && h > waterLine)
        {
            // plateaus above the water line, with steep steps between them
            float step = (h - waterLine) / terrace, frac = step - Mathf.Floor(step);
            h = waterLine + (Mathf.Floor(step) + frac * frac * frac * frac) * terrace;
        }
        return Mathf.Clamp((int)h, 1, height - 16);
    }

    /// <summary>
    /// The world voxel y of the first air above the ground (ignoring caves and models). Where
    /// landmarks' clearings overlap, the one the point lies deepest in shapes it.
    /// </summary>
    int GroundHeight(int x, int z)
    {
        int h = NaturalHeight(x, z);
        float best = 8;
        LandmarkVoxelAssetSet nearest = null;
        foreach (LandmarkVoxelAssetSet l in placed)
        {
            if (l.cutOutRadius <= 0) { continue; }
            float d = new Vector2(x - l.location.x, z - l.location.z).magnitude - l.cutOutRadius;
            if (d < best) { best = d; nearest = l; }
        }
        if (nearest == null) { return h; }
        return best <= 0 ? nearest.location.y : Mathf.RoundToInt(Mathf.Lerp(nearest.location.y, h, best / 8f));
    }

    BiomeColor Region(int x, int z)
    {
        float n = Fbm(x, z, regionScale, noiseOffsets[2]);
        return n < 0.46f ? BiomeColor.RED : (n > 0.54f ? BiomeColor.BLUE : BiomeColor.GREEN);
    }

    static bool Matches(BiomeColor wanted, BiomeColor c)
    {
        switch (wanted)
        {
            case BiomeColor.RED_OR_GREEN: return c == BiomeColor.RED || c == BiomeColor.GREEN;
            case BiomeColor.RED_OR_BLUE: return c == BiomeColor.RED || c == BiomeColor.BLUE;
            case BiomeColor.GREEN_OR_BLUE: return c == BiomeColor.GREEN || c == BiomeColor.BLUE;
            case BiomeColor.ANY: return true;
        }
        return wanted == c;
    }

    /// <summary>
    /// The column's ground height and its top, under-top and deep materials.
    /// </summary>
    void Column(int x, int z, out int h, out byte top, out byte sub, out byte deep)
    {
        h = GroundHeight(x, z);
        int slope = Mathf.Max(Mathf.Max(Mathf.Abs(GroundHeight(x + 1, z) - h), Mathf.Abs(GroundHeight(x - 1, z) - h)),
                              Mathf.Max(Mathf.Abs(GroundHeight(x, z + 1) - h), Mathf.Abs(GroundHeight(x, z - 1) - h)));
        deep = (byte)deepMat;
        sub = (byte)subMat;
        if (h - 1 <= waterLine + 1) { top = sub = (byte)beachMat; }
        else if (slope >= cliffSlope) { top = sub = (byte)cliffMat; }
        else if (snowLine > 0 && h - 1 >= snowLine) { top = (byte)Vox.mat.SNOW; sub = (byte)cliffMat; }
        else if (slope == cliffSlope - 1 && edgeMat != Vox.mat.AIR) { top = (byte)edgeMat; }
        else { top = (byte)regionTops[(int)Region(x, z)]; }
    }

    static byte MaterialAt(int y, int h, byte top, byte sub, byte deep)
    {
        return y >= h ? (byte)0 : (y == h - 1 ? top : (y >= h - 4 ? sub : deep));
    }

    System.Random ChunkRandom(IntVec3 coord, int salt)
    {
        return new System.Random(unchecked(seed * 31 + coord.GetHashCode() * 7 + salt));
    }

    //thread: fills the chunk's ground and carves its caves; returns the time taken in ms
    public float GenerateVoxels(TerrainChunk chunk)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        VoxelContainer voxels = chunk.voxels;
        IntVec3 c = new IntVec3();
        int h;
        byte top, sub, deep;
        for (c.z = 0; c.z < width; c.z++)
        {
            for (c.x = 0; c.x < width; c.x++)
            {
                Column(chunk.wsOffset.x + c.x, chunk.wsOffset.z + c.z, out h, out top, out sub, out deep);
                for (c.y = 0; c.y < h; c.y++)
                {
                    voxels.rawVoxels[voxels.PosToIndex(c)] = MaterialAt(c.y, h, top, sub, deep);
                }
            }
        }

        // caves: the worms that start in this chunk or a neighbour, clipped to this chunk
        IntVec3 n = new IntVec3();
        for (n.x = chunk.chunkCoord.x - 1; n.x <= chunk.chunkCoord.x + 1; n.x++)
        {
            for (n.z = chunk.chunkCoord.z - 1; n.z <= chunk.chunkCoord.z + 1; n.z++)
            {
                foreach (Worm w in GetWorms(n))
                {
                    for (int i = 0; i < caveStamp.Length && caveStamp[i].distToOrigin <= w.radius; i++)
                    {
                        c = w.centre + caveStamp[i].pos - chunk.wsOffset;
                        if (c.y > 0 && voxels.IsPosInBounds(c)) { voxels.SetVoxel(c, 0); }
                    }
                }
            }
        }
        return (float)watch.Elapsed.TotalMilliseconds;
    }

    List<Worm> GetWorms(IntVec3 coord)
    {
        List<Worm> list;
        if (worms.TryGetValue(coord, out list)) { return list; }
        list = new List<Worm>();
        System.Random rng = ChunkRandom(coord, 7);
        for (int k = 0; k < cavesPerChunk; k++)
        {
            Vector3 pos = new Vector3(coord.x * width + rng.Next(width), 0, coord.z * width + rng.Next(width));
            int ground = GroundHeight((int)pos.x, (int)pos.z) - MAX_CAVE_RADIUS - 3;
            if (ground <= MAX_CAVE_RADIUS + 2) { continue; }
            pos.y = rng.Next(MAX_CAVE_RADIUS + 2, ground);
            Vector3 dir = new Vector3((float)rng.NextDouble() - 0.5f, ((float)rng.NextDouble() - 0.5f) * 0.5f, (float)rng.NextDouble() - 0.5f).normalized;
            // 24 steps of one voxel plus the radius stay inside the neighbouring chunks
            for (int s = rng.Next(10, 24); s > 0; s--)
            {
                Worm w = new Worm();
                w.centre = new IntVec3(pos);
                w.radius = rng.Next(2, MAX_CAVE_RADIUS + 1);
                // caves stay under the ground (all over the ball's footprint) and above the floor
                int roof = GroundHeight(w.centre.x, w.centre.z);
                for (int a = -1; a <= 1; a += 2)
                    for (int b = -1; b <= 1; b += 2)
                        roof = Mathf.Min(roof, GroundHeight(w.centre.x + a * w.radius, w.centre.z + b * w.radius));
                if (w.centre.y - w.radius > 1 && w.centre.y + w.radius + 3 < roof) { list.Add(w); }
                dir = (dir + new Vector3((float)rng.NextDouble() - 0.5f, ((float)rng.NextDouble() - 0.5f) * 0.4f, (float)rng.NextDouble() - 0.5f) * 0.5f).normalized;
                pos += dir;
            }
        }
        worms[coord] = list;
        return list;
    }

    //SCATTER
    //thread: stamps the scatter models and landmarks that reach into the chunk
    public void PostGenerateVoxels(TerrainChunk chunk)
    {
        IntVec3 n = new IntVec3();
        for (n.x = chunk.chunkCoord.x - 1; n.x <= chunk.chunkCoord.x + 1; n.x++)
        {
            for (n.z = chunk.chunkCoord.z - 1; n.z <= chunk.chunkCoord.z + 1; n.z++)
            {
                foreach (Placement p in GetPlacements(n))
                {
                    ScatterSet set = assets.scatterSets[p.set];
                    Stamp(chunk, set.models[p.model], p.origin, p.min, p.max, p.dir, set.replaceAll);
                    if (n == chunk.chunkCoord)
                    {
                        VoxelAssetLocation loc = new VoxelAssetLocation();
                        loc.pos = p.origin;
                        loc.set = set;
                        loc.model_idx = p.model;
                        chunk.voxelModelLocations.Add(loc);
                        chunk.voxelStructureOrigins.Add(p.origin - chunk.wsOffset);
                    }
                }
            }
        }

        Direction up = new Direction(Direction.Axis.Y, 1);
        foreach (LandmarkVoxelAssetSet l in assets.landmarks)
        {
            IntVec3 origin = l.location + l.offset;
            IntVec3[] b = modelBounds[l.voxelModel];
            Stamp(chunk, l.voxelModel, origin, origin + b[0], origin + b[1], up, true);
            if (terrain.WorldVoxelToChunkCoord(l.location) == chunk.chunkCoord) { l.locationFinalized = true; }
        }
    }

    List<Placement> GetPlacements(IntVec3 coord)
    {
        List<Placement> list;
        if (placements.TryGetValue(coord, out list)) { return list; }
        list = new List<Placement>();
        placements[coord] = list;
        if (!data.allChunks.ContainsKey(coord)) { return list; }

        System.Random rng = ChunkRandom(coord, 3);
        for (int s = 0; s < assets.scatterSets.Count; s++)
        {
            ScatterSet set = assets.scatterSets[s];
            if (set.models.Count == 0 || set.directions.Count == 0) { continue; }
            float perChunk = (float)set.numInLevel / data.numChunks;
            int count = (int)perChunk + (rng.NextDouble() < perChunk - (int)perChunk ? 1 : 0);
            for (int k = 0; k < count; k++)
            {
                for (int tries = 0; tries < 4; tries++)
                {
                    int x = coord.x * width + rng.Next(width), z = coord.z * width + rng.Next(width);
                    Direction dir = set.directions[rng.Next(set.directions.Count)];
                    int model = rng.Next(set.models.Count);
                    IntVec3 found;
                    if (FindFace(set, x, z, dir, rng, out found))
                    {
                        Placement p = new Placement();
                        p.set = s;
                        p.model = model;
                        p.dir = dir;
                        p.origin = found + dir.AsIntVec3();
                        IntVec3[] b = modelBounds[set.models[model]];
                        IntVec3 c0 = Rotate(b[0], dir), c1 = Rotate(b[1], dir);
                        for (int a = 0; a < 3; a++)
                        {
                            p.min[a] = p.origin[a] + Mathf.Min(c0[a], c1[a]);
                            p.max[a] = p.origin[a] + Mathf.Max(c0[a], c1[a]);
                        }
                        list.Add(p);
                        break;
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// A ground voxel in column (x,z) whose face dir is open, that lies in the set's height band,
    /// material and colour region, and is outside every landmark's clearing.
    /// </summary>
    bool FindFace(ScatterSet set, int x, int z, Direction dir, System.Random rng, out IntVec3 found)
    {
        found = new IntVec3(x, 0, z);
        int h;
        byte top, sub, deep;
        Column(x, z, out h, out top, out sub, out deep);
        IntVec3 d = dir.AsIntVec3();
        if (d.y < 0) { return false; }  // the ground has no ceilings outside the caves
        if (d.y > 0) { found.y = h - 1; }
        else
        {
            int side = GroundHeight(x + d.x, z + d.z);
            if (side >= h) { return false; }
            found.y = rng.Next(side, h);
        }
        if (found.y < set.heightRange.x || found.y > set.heightRange.y) { return false; }
        if (!set.foundOn.HasType(MaterialAt(found.y, h, top, sub, deep))) { return false; }
        if (!Matches(set.biome, Region(x, z))) { return false; }
        foreach (LandmarkVoxelAssetSet l in placed)
        {
            if (new Vector2(x - l.location.x, z - l.location.z).magnitude <= l.cutOutRadius + 8) { return false; }
        }
        return true;
    }

    /// <summary>
    /// Turns a model position so that the model's up points along dir.
    /// </summary>
    static IntVec3 Rotate(IntVec3 p, Direction dir)
    {
        switch (dir.axis)
        {
            case Direction.Axis.X: return dir.sign > 0 ? new IntVec3(p.y, -p.x, p.z) : new IntVec3(-p.y, p.x, p.z);
            case Direction.Axis.Z: return dir.sign > 0 ? new IntVec3(p.x, -p.z, p.y) : new IntVec3(p.x, p.z, -p.y);
        }
        return dir.sign > 0 ? p : new IntVec3(p.x, -p.y, -p.z);
    }

    /// <summary>
    /// Writes the part of a model (world bounds min..max) that falls in the chunk: over anything
    /// with replaceAll, else only into air. Marker materials become the chunk's blocks of interest.
    /// </summary>
    void Stamp(TerrainChunk chunk, VoxelModel model, IntVec3 origin, IntVec3 min, IntVec3 max, Direction dir, bool replaceAll)
    {
        if (max.x < chunk.wsOffset.x || min.x >= chunk.wsOffset.x + width ||
            max.z < chunk.wsOffset.z || min.z >= chunk.wsOffset.z + width) { return; }
        VoxelContainer voxels = chunk.voxels;
        for (int i = 0; i < model.voxels.Count; i++)
        {
            IntVec3 c = origin + Rotate(model.voxels[i].pos, dir) - chunk.wsOffset;
            if (!voxels.IsPosInBounds(c)) { continue; }
            int idx = voxels.PosToIndex(c);
            if (!replaceAll && voxels.rawVoxels[idx] != 0) { continue; }
            byte m = model.voxels[i].material;
            voxels.rawVoxels[idx] = m;
            if (m == (byte)Vox.mat.TREASURE || m == (byte)Vox.mat.TRAP || m == (byte)Vox.mat.ENEMY)
            {
                chunk.blocksOfInterest.Add(c);
            }
        }
    }

    //thread: the generators that need the chunk's final voxels
    public void RunFinalGenerators(TerrainChunk chunk)
    {
        for (int i = 0; i < finalGenerators.Count; i++)
        {
            finalGenerators[i].EditVoxels(this, chunk);
        }
    }
}
