/// <summary>
/// A request to rebuild some of a chunk's submeshes. Two requests are equal when they are for the
/// same chunk, so the mesher threads never work on one chunk twice at once.
/// </summary>
public class MeshUpdate
{
    public TerrainChunk chunk;
    public bool[] submeshes;

    public override bool Equals(object obj)
    {
        MeshUpdate other = obj as MeshUpdate;
        return other != null && other.chunk == chunk;
    }

    public override int GetHashCode()
    {
        return chunk == null ? 0 : chunk.GetHashCode();
    }
}
