/// <summary>
/// Calls SetVoxelOuter with size 4 and the value true at every structure origin in the chunk.
/// </summary>
public class DebugStructuresGenerator : IVoxelGenerator{

    void IVoxelGenerator.EditVoxels(Biome biome, TerrainChunk chunk) {
        
        for(int i = 0; i < chunk.voxelStructureOrigins.Count; i++) {
            chunk.voxels.SetVoxelOuter(chunk.voxelStructureOrigins[i], 4, true);
        }
    }
}
