/// <summary>
/// The two material bytes that terrain queries name: empty space and the solid floor under the world.
/// </summary>
public enum BLOCKTYPE : byte
{
    AIR = 0,
    ROCK = (byte)Vox.mat.GRANITE,
}

public static class BlockTypes
{
    public const byte Air = (byte)BLOCKTYPE.AIR;
}
