using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh engine with the host's scenes and an empty data folder for each test.
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.dataPath = dataPath;
        Scenes.RegisterAll();
    }

    // The voxel at a world voxel position, read straight from its chunk, and the top solid voxel of a column.
    protected static byte Raw(TerrainManager t, radium.IntVec3 w)
    {
        VoxelContainer v = t.data.allChunks[new radium.IntVec3(w.x / 32, 0, w.z / 32)].voxels;
        return v.rawVoxels[v.PosToIndex(new radium.IntVec3(w.x % 32, w.y, w.z % 32))];
    }

    protected static int Top(TerrainManager t, int x, int z)
    {
        int y = 255;
        while (y > 0 && Raw(t, new radium.IntVec3(x, y, z)) == 0) y--;
        return y;
    }

    // What the terrain seeded (its creatures and hazards), gone at once with what it has still to plant,
    // so no seed spawns in the next frame: a test on a shaped world puts in its own.
    protected static void ClearSeeds()
    {
        Object.DestroyImmediate(Find<TerrainPrefabManager>());
        Object.DestroyImmediate(Find<TerrainBlocksOfInterest>());
        foreach (Transform t in GameObject.Find("/PREFABS").transform.Cast<Transform>().ToArray()) Object.DestroyImmediate(t.gameObject);
    }

    /// A new game's save (set further by `save`), the level loaded on a world of one chunk, and its chunks
    /// all in. Such a world is done while the ship's loading still shows the night, so the ghasts are kept
    /// back (a test that wants them switches EnemyManager on). `ship` is the ship's place before the
    /// loading flew it.
    protected static TerrainManager LoadOneChunkLevel(Action<SaveLoad> save, out Vector3 ship)
    {
        Scenes.levelChunksAlong = 1;
        var data = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        data.CreateNewGameData();
        save?.Invoke(data);
        data.SaveCurrentGame();
        EngineHost.LoadScene("level");
        Find<EnemyManager>().enabled = false;
        TerrainManager terrain = TerrainManager.instance;
        ship = Find<LevelStartingOnShip>().shipRoot.position;
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        return terrain;
    }

    /// Types the commands into the host, as a user types them, one a line.
    protected static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }

    /// Bitumen as the terrain hands it out: lumps (five each) as its treasure places hold them, walked into
    /// (put at the player's feet).
    protected static void TakeBitumen(FPSPlayer player, int lumps)
    {
        for (int i = 0; i < lumps; i++)
        {
            var lump = (GameObject)Object.Instantiate(Resources.Load<GameObject>("loot/terrain_loot"), player.transform.position, Quaternion.identity);
            lump.transform.parent = GameObject.Find("/PREFABS").transform;
            lump.SetActive(true);
            Type("wait 0.5");
        }
    }

    /// Ship Fuel crafted on the crafting screen from 15 Bitumen and 10 Spirit Dust: E on the Bitumen (the
    /// third row's fifth cell), E on its first recipe, Return, Tab.
    protected static void CraftFuel()
    {
        Type("key Tab", "wait 0.5", "key DownArrow", "wait 0.1", "key DownArrow", "wait 0.1", "key RightArrow", "wait 0.1", "key RightArrow",
            "wait 0.1", "key RightArrow", "wait 0.1", "key RightArrow", "wait 0.1", "key E", "wait 0.3", "key E", "wait 0.3", "key Return",
            "wait 0.5", "key Tab", "wait 0.3");
    }

    /// Puts the player on the step four (or `below`) under the top of the stair round one of the landmarks' towers
    /// (QuestPrefabs: half width c, its top, the step at place 0 topped at first; middle the world voxel of its
    /// foot's middle) and walks it up, from the last step straight onto the top, and on to the spots given.
    /// Where the ground or another landmark covers steps of that run, the player begins on the first step
    /// above the highest covered one (a step with the player's height of air over it), or where none is
    /// clear on the top (on the ground over it, where that covers the top too), as a player who came up
    /// the hill onto the stair or the top where it comes out.
    protected static void Climb(FPSPlayer player, radium.IntVec3 middle, int c, int top, int first, params Vector3[] spots)
    {
        Climb(player, middle, c, top, first, 4, spots);
    }

    protected static void Climb(FPSPlayer player, radium.IntVec3 middle, int c, int top, int first, int below, params Vector3[] spots)
    {
        TerrainManager terrain = TerrainManager.instance;
        int turn = 8 * c + 8, last = top - 1 - first;
        var steps = new System.Collections.Generic.List<Vector3>();
        int from = 0;
        radium.IntVec3 step = new radium.IntVec3();
        for (int k = below; k >= 0; k--)
            for (int x = -c - 2; x <= c + 2; x++)
                for (int z = -c - 2; z <= c + 2; z++)
                    if (Math.Max(Math.Abs(x), Math.Abs(z)) == c + 2 && QuestPrefabs.Stair(x, z, c) == ((last - k) % turn + turn) % turn)
                    {
                        steps.Add(terrain.WorldVoxelToWorldSpace(middle + (step = new radium.IntVec3(x, top - 1 - k, z))));
                        if (terrain.GetWorldVoxel(middle + step + new radium.IntVec3(0, 1, 0)) != 0 || terrain.GetWorldVoxel(middle + step + new radium.IntVec3(0, 2, 0)) != 0) from = steps.Count;
                    }
        radium.IntVec3 onTop = Math.Abs(step.x) == c + 2 ? new radium.IntVec3(Math.Sign(step.x) * (c - 1), top, step.z) : new radium.IntVec3(step.x, top, Math.Sign(step.z) * (c - 1));
        steps.Add(terrain.WorldVoxelToWorldSpace(middle + onTop));
        Vector3 start = steps[from];
        while (terrain.GetWorldVoxel(terrain.WorldSpaceToWorldVoxel(start) + new radium.IntVec3(0, 1, 0)) != 0) start += Vector3.up;
        player.fpsMovement.transform.position = start + Vector3.up * 1.6f;
        Walk(player, steps.Skip(from + 1).Concat(spots).ToArray());
    }

    /// Walks the player with W through the spots, turned toward each by its look as a player turns (a player
    /// held where it was put is let go for the walk, and held again where it ends).
    protected static void Walk(FPSPlayer player, params Vector3[] spots)
    {
        Transform body = player.fpsMovement.transform;
        bool held = player.fpsMovement.body.isKinematic;
        player.fpsMovement.body.isKinematic = false;
        EngineHost.SetKey(KeyCode.W, true);
        foreach (Vector3 spot in spots)
        {
            for (int i = 0; ; i++)
            {
                Vector3 to = spot - body.position;
                to.y = 0f;
                if (to.magnitude < 0.5f) break;
                Assert.True(i < 400, "the walk stopped at " + body.position + " short of " + spot);
                player.mouseLook.ForceFaceDirection(to);
                Program.Wait(0.05f);
            }
        }
        EngineHost.SetKey(KeyCode.W, false);
        Program.Wait(0.5f);
        player.fpsMovement.body.isKinematic = held;
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    static readonly System.Reflection.FieldInfo pathOf = typeof(VoxelMovement).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    /// Runs the game a tenth of a second, then gives the pathfinder's threads up to a fifth of a second to
    /// finish the paths asked for, so that on a loaded machine the creatures are not left standing while
    /// the game's time runs on.
    protected static void Tenth()
    {
        Type("wait 0.1");
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 200 && Object.FindObjectsOfType<VoxelMovement>().Any(m => pathOf.GetValue(m) is VoxelPathBase p && p.updatesInProgress > 0))
            System.Threading.Thread.Sleep(1);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
