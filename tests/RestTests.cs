using System.IO;
using radium;
using UnityEngine;
using Xunit;

/// The small helpers joined to the built prefabs, where one changes what a job gives.
public class RestTests : GameTest
{
    [Fact]
    public void LootThatFallsIntoTheWaterFloatsAtItsSurface()
    {
        Scenes.levelChunksAlong = 1;
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        save.SaveCurrentGame();
        EngineHost.LoadScene("level");
        Find<EnemyManager>().enabled = false;
        TerrainManager terrain = TerrainManager.instance;
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        // no player: the ship's start, which holds time still until a key, goes
        Object.Destroy(Find<LevelStartingOnShip>());
        Time.timeScale = 1f;
        ClearSeeds();
        // a pond: the ground 6 below the water line
        int floor = (int)terrain.waterLevel - 6;
        VoxelContainer voxels = terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels;
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++)
                for (int y = 1; y < 256; y++)
                    voxels.SetVoxel(new IntVec3(x, y, z), (byte)(y < floor ? Vox.mat.SAND : Vox.mat.AIR));

        GameObject dust = ObjectPool.instance.GetObjectFromPool(PooledType.SPIRIT_DUST, new Vector3(16.5f, terrain.waterLevel + 3f, 16.5f), true);
        Program.Run(new StringReader("wait 6"), TextWriter.Null);
        Assert.InRange(dust.transform.position.y, terrain.waterLevel - 1f, terrain.waterLevel + 1f);
        Assert.Empty(EngineHost.exceptions);
    }
}
