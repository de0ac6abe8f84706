using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The voxel world of the level scene, made small (3 x 3 chunks, 96 x 256 x 96 voxels).
public class TerrainTests : GameTest
{
    readonly StringWriter log = new StringWriter();

    TerrainManager LoadLevel(BiomeEnum biome)
    {
        Scenes.levelChunksAlong = 3;
        new GameObject("save").AddComponent<SaveLoad>().SetInt("current_level_biome", (int)biome);
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            EngineHost.LoadScene("level");
            TerrainManager terrain = TerrainManager.instance;
            // every chunk filled, scattered, with its surface state, and handed to the mesher
            var watch = Stopwatch.StartNew();
            while (!terrain.data.allChunks.Values.All(c => c.readyToMesh))
            {
                Assert.True(watch.Elapsed.TotalSeconds < 60, "generation stalled: " + log);
                EngineHost.Step(Program.FrameTime);
            }
            return terrain;
        }
        finally { Console.SetOut(console); }
    }

    // One biome for each way the generator goes: a snow line, with landmarks on the ground; terraces
    // and edges, with a landmark at the water line; a landmark that clears no ground, and burrows.
    // The others take the same ways with other numbers and materials.
    [Theory]
    [InlineData(BiomeEnum.FLORID_PEAKS)]
    [InlineData(BiomeEnum.SINKING_CLIFFS)]
    [InlineData(BiomeEnum.GASPING_BURROWS)]
    public void EachBiomeGeneratesAWholeWorldFromItsSeed(BiomeEnum biome)
    {
        TerrainManager terrain = LoadLevel(biome);
        Assert.Contains("Terrain Manager using seed: " + terrain.seed, log.ToString());
        Assert.DoesNotContain("Exception", log.ToString());

        // ground in every column, natural materials on top (but where a landmark or a building stands); at and
        // under the water line a beach of sand, or the rock under it where a cave opened the column: never grass
        var landmarks = new HashSet<(int, int)>(terrain.currentBiome.assets.landmarks.SelectMany(l => l.voxelModel.voxels.Select(
            v => (l.location.x + l.offset.x + v.pos.x, l.location.z + l.offset.z + v.pos.z))));
        landmarks.UnionWith(terrain.data.allChunks.Values.SelectMany(c => c.voxelModelLocations).SelectMany(l => l.set.models[l.model_idx].voxels
            .Select(v => (l.pos.x + v.pos.x, l.pos.z + v.pos.z))));
        var wet = new List<byte>();
        for (int x = 0; x < 96; x++)
            for (int z = 0; z < 96; z++)
            {
                if (landmarks.Contains((x, z))) continue;
                int top = Top(terrain, x, z);
                byte m = Raw(terrain, new IntVec3(x, top, z));
                Assert.True(top > 0 && Vox.ground[m], "column " + x + "," + z);
                if (top <= terrain.waterBlockLevel) wet.Add(m);
            }
        Assert.All(wet, m => Assert.False(Vox.grass[m]));
        if (wet.Count > 0) Assert.Contains((byte)Vox.mat.SAND, wet);

        if (biome == BiomeEnum.GASPING_BURROWS)
        {
            // burrows: air under the ground
            int caveAir = 0;
            for (int x = 0; x < 96; x++)
                for (int z = 0; z < 96; z++)
                    for (int y = 1; y < Top(terrain, x, z) - 3; y++)
                        if (Raw(terrain, new IntVec3(x, y, z)) == 0) caveAir++;
            Assert.True(caveAir > 0);
        }

        // every landmark has its place in the world
        Assert.NotEmpty(terrain.assets.landmarks);
        foreach (LandmarkVoxelAssetSet l in terrain.assets.landmarks)
        {
            Assert.True(l.locationFinalized);
            Assert.InRange(l.location.x, 0, 95);
            Assert.InRange(l.location.z, 0, 95);
        }

        AssertSameVoxelsFromTheSeed(terrain);
    }

    /// The same seed gives the same voxels, whatever order the threads took the chunks in: a chunk
    /// made again on its own matches (markers may have become seeds meanwhile, so they count as air).
    static void AssertSameVoxelsFromTheSeed(TerrainManager terrain)
    {
        var coord = new IntVec3(1, 0, 1);
        Biome again = (Biome)Activator.CreateInstance(terrain.currentBiome.GetType(), new object[] { terrain });
        again.GenerateBiomeData();
        var copy = new TerrainChunk(coord, terrain.data);
        again.GenerateVoxels(copy);
        again.PostGenerateVoxels(copy);
        Func<byte[], byte[]> noMarkers = v => v.Select(m => m == (byte)Vox.mat.TREASURE || m == (byte)Vox.mat.TRAP || m == (byte)Vox.mat.ENEMY ? (byte)0 : m).ToArray();
        Assert.Equal(noMarkers(terrain.data.allChunks[coord].voxels.rawVoxels), noMarkers(copy.voxels.rawVoxels));
    }

    [Fact]
    public void StampedModelsWithTheirMarkers()
    {
        // a bush: leaves with a treasure marker above
        EngineHost.RegisterAsset("voxels/florid_peaks/bushes/test_bush", new TextAsset(new byte[] {
            0, 0, 0, 0, 0, 0, (byte)Vox.mat.LEAVES, 255,
            0, 0, 0, 1, 0, 0, (byte)Vox.mat.TREASURE, 255 }));
        TerrainManager terrain = LoadLevel(BiomeEnum.FLORID_VALE);
        int leaves = 0;
        for (int x = 0; x < 96; x++)
            for (int z = 0; z < 96; z++)
                for (int y = 1; y < 256; y++)
                    if (Raw(terrain, new IntVec3(x, y, z)) == (byte)Vox.mat.LEAVES) leaves++;
        Assert.True(leaves > 0);

        List<TerrainChunk> chunks = terrain.data.allChunks.Values.ToList();
        Assert.Contains(chunks, c => c.voxelModelLocations.Count > 0);
        Assert.Contains(chunks, c => c.blocksOfInterest.Count > 0);
        AssertSameVoxelsFromTheSeed(terrain);
        // markers become treasure seeds once their chunk is active
        Transform prefabs = GameObject.Find("/PREFABS").transform;
        Func<bool> seeded = () => Enumerable.Range(0, prefabs.childCount).Any(i => prefabs.GetChild(i).name.Contains("random_treasure_seed"));
        for (int i = 0; i < 2000 && !seeded(); i++) EngineHost.Step(Program.FrameTime);
        Assert.True(seeded());
    }

    [Fact]
    public void VoxelQueriesAnswerFromTheWorld()
    {
        TerrainManager t = LoadLevel(BiomeEnum.FLORID_VALE);
        int x = 32, z = 40, top = Top(t, x, z);
        var ground = new IntVec3(x, top, z);

        // voxels across a chunk border, below and outside the world
        for (int wx = 30; wx < 34; wx++) Assert.Equal(Raw(t, new IntVec3(wx, top, z)), t.GetWorldVoxel(new IntVec3(wx, top, z)));
        Assert.Equal((byte)BLOCKTYPE.ROCK, t.GetWorldVoxel(new IntVec3(x, 0, z)));
        Assert.Equal(0, t.GetWorldVoxel(new IntVec3(-1, 5, z)));
        Assert.Equal(0, t.GetWorldVoxel(new IntVec3(x, 256, z)));

        Assert.Equal(top, t.GetGroundHeight(new Vector3(x + 0.5f, 200f, z + 0.5f)));
        VoxelRayCastHit hit;
        Assert.True(t.RayCast(new Vector3(x + 0.5f, 200f, z + 0.5f), Vector3.down, 300f, out hit));
        Assert.Equal(ground, hit.voxelPosition);
        Assert.Equal(top + 1f, hit.point.y, 3);
        Assert.Equal(Vector3.up, hit.normal);
        Assert.Equal(new IntVec3(0, 1, 0), t.GetDirectionOfAir(ground));
        var deep = new IntVec3(x, 1, z);
        IntVec3[] six = { IntVec3.PosY, IntVec3.NegY, IntVec3.PosX, IntVec3.NegX, IntVec3.PosZ, IntVec3.NegZ };
        Assert.Equal(six.FirstOrDefault(d => Raw(t, deep + d) == 0), t.GetDirectionOfAir(deep)); // zero when buried

        int water = 0;
        while (water < t.waterBlockLevel && Raw(t, new IntVec3(x, t.waterBlockLevel - water, z)) == 0) water++;
        Assert.Equal(water, t.GetWaterDepth(new Vector3(x + 0.5f, 50f, z + 0.5f)));

        // searches: the first match is in the nearest shell
        Func<IntVec3, bool> isTop = v => Raw(t, v) != 0 && (v.y == 255 || Raw(t, v + IntVec3.PosY) == 0);
        bool found;
        IntVec3 near = t.FindClosestTopBlock(ground + new IntVec3(0, 3, 0), 5, out found);
        Assert.True(found && isTop(near) && (near - ground - new IntVec3(0, 3, 0)).GreatestAbsValue() <= 3);
        IntVec3 air = t.FindClosestAirBlock(ground + new IntVec3(0, -2, 0), 4);
        Assert.True(Raw(t, air) == 0 && (air - ground + new IntVec3(0, 2, 0)).GreatestAbsValue() <= 3);
        IntVec3 surface;
        Assert.True(t.FindClosestSurfaceBlock(ground + new IntVec3(0, 2, 0), 4, out surface));
        Assert.True((surface - ground - new IntVec3(0, 2, 0)).GreatestAbsValue() <= 2);

        // the lists match a plain scan of the box
        var box = new List<IntVec3>();
        var surfaces = new List<IntVec3>();
        IntVec3 p = new IntVec3();
        for (p.x = x - 2; p.x <= x + 2; p.x++)
            for (p.z = z - 2; p.z <= z + 2; p.z++)
                for (p.y = top - 2; p.y <= top + 2; p.y++)
                {
                    if (isTop(p)) box.Add(p);
                    bool open = false;
                    foreach (IntVec3 d in new[] { IntVec3.PosX, IntVec3.NegX, IntVec3.PosY, IntVec3.NegY, IntVec3.PosZ, IntVec3.NegZ })
                        open |= Raw(t, p + d) == 0;
                    if (Raw(t, p) != 0 && open) surfaces.Add(p);
                }
        var blocks = new List<IntVec3>();
        t.GetTopBlocksInBox(ground - new IntVec3(2, 2, 2), ground + new IntVec3(2, 2, 2), ref blocks);
        Assert.Equal(box.OrderBy(v => v.GetHashCode()), blocks.OrderBy(v => v.GetHashCode()));
        t.GetTopBlocks(ground, 2, ref blocks);
        Assert.Equal(box.OrderBy(v => v.GetHashCode()), blocks.OrderBy(v => v.GetHashCode()));
        var distances = new List<int>();
        t.GetSurfaceBlocks(ground, 2, ref blocks, ref distances);
        Assert.Equal(surfaces.OrderBy(v => v.GetHashCode()), blocks.OrderBy(v => v.GetHashCode()));
        Assert.Equal(distances.OrderBy(d => d), distances);
    }

    [Fact]
    public void CoordinateConversionsAtChunkBorders()
    {
        TerrainManager t = LoadLevel(BiomeEnum.FLORID_VALE);
        Assert.Equal(new IntVec3(31, 0, -1), t.WorldSpaceToWorldVoxel(new Vector3(31.99f, 0f, -0.01f)));
        Assert.Equal(new IntVec3(0, 0, 1), t.WorldVoxelToChunkCoord(new IntVec3(31, 255, 32)));
        Assert.Equal(new IntVec3(1, 0, 2), t.WorldSpaceToChunkCoord(new Vector3(32f, 10f, 95.9f)));
        Assert.Same(t.data.allChunks[new IntVec3(1, 0, 0)], t.WorldVoxelToChunk(new IntVec3(32, 0, 31)));
        Assert.Null(t.WorldVoxelToChunk(new IntVec3(96, 0, 0)));
        Assert.Equal(new Vector3(1.5f, 2.5f, 3.5f), t.WorldVoxelToWorldSpace(new IntVec3(1, 2, 3)));
        Assert.Equal(new IntVec3(0, 255, 95), t.ClampWorldVoxelToWorld(new IntVec3(-5, 300, 200)));
        TerrainChunk chunk = t.data.allChunks[new IntVec3(2, 0, 1)];
        Assert.Equal(new IntVec3(64, 7, 63), chunk.VoxelToWorldVoxel(new IntVec3(0, 7, 31)));
        Assert.Same(t.data.allChunks[new IntVec3(2, 0, 2)], chunk.eightNeighbors[0]);
        Assert.Null(chunk.eightNeighbors[2]);
    }

    [Fact]
    public void VoxelModelsReadTheBytesFormat()
    {
        var model = new VoxelModel(new TextAsset(new byte[] {
            0, 1, 1, 2, 0, 3, 9, 255,      // (1, -2, 3) sand
            1, 4, 0, 0, 0, 0, 5, 0,        // alpha 0: air, left out
            1, 4, 0, 0, 1, 1, 79, 128,     // (-4, 0, -1) treasure marker
            0, 0, 0 }));                   // a partial record is ignored
        Assert.Equal(new[] { new IntVec3(1, -2, 3), new IntVec3(-4, 0, -1) }, model.voxels.Select(v => v.pos));
        Assert.Equal(new byte[] { 9, 79 }, model.voxels.Select(v => v.material));
        Assert.Empty(new VoxelModel(Resources.Load<TextAsset>("voxels/missing_art")).voxels);
    }
}
