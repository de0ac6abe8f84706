using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The level scene from the terrain's chunks to a playable level: meshing, light, activation and
/// the loading panel; terrain editing; prefab seeding; the minimap.
public class LevelWorldTests : GameTest
{
    readonly StringWriter log = new StringWriter();

    TerrainManager Load(int chunksAlong, Func<TerrainManager, bool> until, Action atStart = null)
    {
        Scenes.levelChunksAlong = chunksAlong;
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            EngineHost.LoadScene("level");
            atStart?.Invoke();
            TerrainManager terrain = TerrainManager.instance;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                Assert.True(watch.Elapsed.TotalSeconds < 300, "loading stalled: " + log);
                EngineHost.Step(Program.FrameTime);
            } while (!until(terrain));
            return terrain;
        }
        finally { Console.SetOut(console); }
    }

    static bool AllLit(TerrainManager t) { return t.chunks_active.Count == t.data.numChunks && t.data.allChunks.Values.All(c => c.hasLighting); }

    static void Steps(int n) { for (int i = 0; i < n; i++) EngineHost.Step(Program.FrameTime); }

    // no mesh or light work left anywhere in the pipeline, twice a few frames apart
    static void Settle(TerrainManager t)
    {
        Func<bool> idle = () => t.meshes_to_update.Count == 0 && t.meshes_being_updated.Count == 0 && t.chunks_waiting_to_light.Count == 0
            && t.chunks_being_lit.Count == 0 && t.lighting_to_upload.Count == 0 && t.data.allChunks.Values.All(c => c.hasLighting);
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < 120)
        {
            Steps(3);
            System.Threading.Thread.Sleep(1);
            if (idle() && !Enumerable.Range(0, 3).Any(k => { Steps(1); return !idle(); })) return;
        }
        Assert.Fail("the pipeline did not settle");
    }

    static byte Light(TerrainManager t, IntVec3 w)
    {
        return t.data.allChunks[new IntVec3(w.x / 32, 0, w.z / 32)].voxelLighting[TerrainChunk.PosToLightingIdx(new IntVec3(w.x % 32, w.y, w.z % 32))];
    }

    [Fact]
    public void TheLevelLoadsToItsEndAndStartsOnAPress()
    {
        var seen = new List<int>();
        LevelStartingOnShip start = null;
        TerrainManager t = Load(25, terrain =>
        {
            start = start ?? Find<LevelStartingOnShip>();
            // the bar follows the active chunks: 400 wide at 600 (from the second frame on: the loading's
            // first step runs in its Start, before the terrain's first upload)
            if (seen.Count > 0) Assert.Equal(Math.Min(terrain.chunks_active.Count, 600) * 400f / 600f, start.progressBar.bar.GetComponent<RectTransform>().sizeDelta.x, 0);
            seen.Add(terrain.chunks_active.Count);
            return start.ready.activeInHierarchy;
        });
        Assert.Contains("Terrain Manager using seed: " + t.seed, log.ToString());
        Assert.DoesNotContain("Exception", log.ToString());
        // chunks became active one a frame, each with its meshes
        Assert.True(seen.Zip(seen.Skip(1), (a, b) => b - a).All(d => d == 0 || d == 1));
        Assert.True(t.chunks_active.Count >= 600);
        foreach (TerrainChunk c in t.chunks_active.Values)
        {
            Assert.Equal(c.isEmpty, c.meshes.All(m => m.is_empty));
            Assert.False(c.isEmpty);
        }
        Assert.False(start.progress.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ArgonMain.instance.loading);

        // a press starts the level: the loading panel closes and time runs again
        EngineHost.SetKey(KeyCode.Return, true);
        Steps(1);
        EngineHost.SetKey(KeyCode.Return, false);
        Steps(1);
        Assert.False(start.loadingPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // the player spawns standing on the ship's deck, the view moves to its eyes, and the level is on
        Steps(150);
        FPSPlayer player = Find<FPSPlayer>();
        Assert.True(player.fpsMovement.touchingGround);
        Assert.True(Vector3.Distance(player.transform.position, start.playerSpawnPoint.position) < 2f);
        Assert.Equal(ToggleTargetCam.TargetCameraEnum.FPS, start.camToggle.target);
        Assert.False(ArgonMain.instance.loading);
        Assert.True(ArgonMain.instance.hudPanel.activeSelf);
    }

    [Fact]
    public void EditsChangeTheVoxelsAndRebuildMeshesLightAndDebris()
    {
        TerrainManager t = Load(3, AllLit);
        TerrainChunk left = t.data.allChunks[new IntVec3(0, 0, 1)], right = t.data.allChunks[new IntVec3(1, 0, 1)];
        Func<TerrainChunk, int[]> tris = c => c.meshes.SelectMany(m => m.mesh.triangles).ToArray();
        int[] leftBefore = tris(left), rightBefore = tris(right);

        // the top block at a chunk border goes, with debris of its material from the pool; it is taken
        // from the lower column of the pair across the border, so its side faces the other chunk's voxel
        int z = 40, x = Top(t, 31, z) <= Top(t, 32, z) ? 31 : 32, top = Top(t, x, z);
        var block = new IntVec3(x, top, z);
        byte mat = Raw(t, block);
        t.DestroyBlock(block, Vector3.up * 3f, true);
        Steps(1);
        Assert.Equal(0, Raw(t, block));
        TerrainDebris debris = ObjectPool.instance.activeGrp.GetComponentInChildren<TerrainDebris>();
        Assert.Equal(mat, debris.material);
        Assert.Equal(block.AsVector3() + Vector3.one * 0.5f, debris.transform.position);
        Steps(3); // a physics step or two
        Assert.True(debris.GetComponent<Rigidbody>().velocity.y > 0f);

        // both chunks are remeshed and relit: open sky now reaches the hole
        Settle(t);
        Assert.NotEqual(leftBefore, tris(left));
        Assert.NotEqual(rightBefore, tris(right));
        Assert.Equal(TerrainLightManager.SUN_LEVEL, Light(t, block));

        // a block set above it shades it again
        t.EditTerrain(block + new IntVec3(0, 3, 0), (byte)Vox.mat.GRANITE);
        Steps(1);
        Assert.Equal((byte)Vox.mat.GRANITE, Raw(t, block + new IntVec3(0, 3, 0)));
        Settle(t);
        Assert.True(Light(t, block) < TerrainLightManager.SUN_LEVEL);
        Assert.True(Light(t, block) > TerrainChunk.AO_MIN_LEVEL);

        // each bomb size clears the solid voxels within its radius, and no others
        var sizes = new[] { TerrainBombSize.TINY, TerrainBombSize.SMALL, TerrainBombSize.LARGE };
        for (int i = 0; i < sizes.Length; i++)
        {
            var centre = new IntVec3(16 + 32 * i, 8, 70);
            var box = new List<IntVec3>();
            for (int dx = -4; dx <= 4; dx++)
                for (int dy = -4; dy <= 4; dy++)
                    for (int dz = -4; dz <= 4; dz++) box.Add(centre + new IntVec3(dx, dy, dz));
            Dictionary<IntVec3, byte> before = box.ToDictionary(v => v, v => Raw(t, v));
            t.BombTerrain(centre, Vector3.zero, sizes[i]);
            Steps(1);
            foreach (IntVec3 v in box)
            {
                bool inBlast = (v - centre).AsVector3().magnitude <= i + 1;
                Assert.Equal(inBlast ? (byte)0 : before[v], Raw(t, v));
            }
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void PrefabsAreSeededPerChunkFromTheSeedAndFollowTheirChunksDistance()
    {
        // the buildings' markers left unused: their seeds pick with the shared random, not the chunk's
        TerrainManager t = Load(5, terrain => terrain.chunks_active.Count == 25, () => UnityEngine.Object.DestroyImmediate(Find<TerrainBlocksOfInterest>()));
        Steps(400);
        Transform prefabs = GameObject.Find("/PREFABS").transform;
        // the creatures and hazards that the seeds placed, each in its chunk
        Func<List<string>> actors = () => Enumerable.Range(0, prefabs.childCount).Select(i => prefabs.GetChild(i))
            .Where(p => p.GetComponentInChildren<AIVision>(true) && !p.name.StartsWith("random_")).Select(p => p.name + t.WorldSpaceToChunkCoord(p.position)).OrderBy(s => s).ToList();
        List<string> first = actors();
        Assert.NotEmpty(first);
        // each spawned prefab is registered with its chunk
        ScatteredPrefab[] seeded = prefabs.GetComponentsInChildren<ScatteredPrefab>(true);
        Assert.All(seeded, p => Assert.Contains(p, t.chunks_active[t.WorldSpaceToChunkCoord(p.prefabRoot.position)].scatteredPrefabs));
        // food stands on its ground with air above it
        foreach (Transform p in Enumerable.Range(0, prefabs.childCount).Select(i => prefabs.GetChild(i)).Where(p => p.name.Contains("ripe_cob")))
        {
            IntVec3 v = t.WorldSpaceToWorldVoxel(p.position);
            Assert.True(Vox.grass[t.GetWorldVoxel(v - new IntVec3(0, 1, 0))] && t.GetWorldVoxel(v) == 0);
        }

        // rolled again for the same chunks and seed, the same creatures come
        for (int i = prefabs.childCount - 1; i >= 0; i--) UnityEngine.Object.Destroy(prefabs.GetChild(i).gameObject);
        Steps(1);
        var again = new GameObject("again").AddComponent<TerrainPrefabManager>();
        foreach (TerrainChunk c in t.chunks_active.Values.ToList())
        {
            c.hasPrefabs = false;
            again.AddPrefabSeedsToChunk(c);
        }
        Steps(400);
        Assert.Equal(first, actors());

        // far from the camera they are switched off, near it on again
        Camera.main.GetComponent<ToggleTargetCam>().enabled = false;
        Camera.main.transform.position = new Vector3(-1000f, 60f, -1000f);
        Steps(1);
        Assert.All(prefabs.GetComponentsInChildren<ScatteredPrefab>(true), p => Assert.False(p.gameObject.activeSelf));
        TerrainChunk near = t.data.allChunks[new IntVec3(1, 0, 1)];
        Camera.main.transform.position = new Vector3(near.center2D.x, 60f, near.center2D.y);
        Steps(1);
        Assert.All(near.scatteredPrefabs, p => Assert.True(p.gameObject.activeSelf));
    }

    [Fact]
    public void TheMinimapFillsInAsChunksBecomeActive()
    {
        TerrainManager t = Load(3, terrain => terrain.chunks_active.Count > 0);
        Texture2D map = MapManager.instance.mapImage.sprite.texture;
        var grey = (Color)new Color32(20, 20, 128, 64);
        Func<TerrainChunk, bool> drawn = c =>
        {
            Color[] px = map.GetPixels();
            // the map is turned: world x is its rows, world z its columns from the right
            int row = c.wsOffset.x, column = t.worldExtents.z - c.wsOffset.z - 32;
            return Enumerable.Range(0, 32).Any(i => px[(row + i) * map.width + column + i] != grey);
        };
        Assert.Contains(t.chunks_active.Values, c => drawn(c));
        Assert.Contains(t.data.allChunks.Values, c => !t.chunks_active.ContainsKey(c.chunkCoord) && !drawn(c));
        for (int i = 0; i < 3000 && t.chunks_active.Count < 9; i++) Steps(1);
        Steps(1);
        Assert.All(t.data.allChunks.Values, c => Assert.True(drawn(c)));
    }
}
