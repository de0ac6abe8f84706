/// <summary>
/// The nine biomes: the shape and materials of their ground. What grows on it and which landmarks
/// they hold comes from ScatterSets.
/// </summary>
public class FloridVale : Biome
{
    /// <summary>
    /// The base constructor runs first, so these assignments override what Biome sets; every field
    /// not named here keeps Biome's value.
    /// </summary>
    public FloridVale(TerrainManager t) : base(t)
    {
        hillHeight = 14; peakHeight = 60;
    }
}

public class FloridPeaks : Biome
{
    public FloridPeaks(TerrainManager t) : base(t)
    {
        // This is the only biome here that sets peakPower or snowLine.
        baseHeight = 30; hillHeight = 20; peakHeight = 190; peakPower = 1.2f; snowLine = 170;
    }
}

public class GoldenForest : Biome
{
    public GoldenForest(TerrainManager t) : base(t)
    {
        baseHeight = 28; hillHeight = 18; peakHeight = 50;
        // Each biome that sets regionTops lists three top materials; the others keep Biome's.
        regionTops = new Vox.mat[] { Vox.mat.DESERT_GRASS, Vox.mat.GRASS, Vox.mat.SANDY_GRASS };
        cliffMat = Vox.mat.SANDSTONE; deepMat = Vox.mat.PINK_STONE;
    }
}

public class GoldenWaste : Biome
{
    public GoldenWaste(TerrainManager t) : base(t)
    {
        baseHeight = 30; hillHeight = 25; peakHeight = 130;
        regionTops = new Vox.mat[] { Vox.mat.DESERT_GRASS, Vox.mat.DRY_GRASS, Vox.mat.LIGHT_DESERT_GRASS };
        subMat = Vox.mat.SAND; cliffMat = Vox.mat.SANDSTONE; deepMat = Vox.mat.PINK_STONE;
    }
}

public class MottledSwamp : Biome
{
    public MottledSwamp(TerrainManager t) : base(t)
    {
        // Only MottledSwamp, MottledSlag and SinkingCliffs set terrace, at 10, 16 and 22 in that
        // order.
        baseHeight = 13; hillHeight = 8; peakHeight = 45; terrace = 10;
        regionTops = new Vox.mat[] { Vox.mat.SANDY_GRASS, Vox.mat.GRASS, Vox.mat.DRY_GRASS };
        subMat = Vox.mat.MUD; cliffMat = Vox.mat.BASALT; edgeMat = Vox.mat.BASALT_TO_SANDGRASS;
    }
}

public class MottledSlag : Biome
{
    public MottledSlag(TerrainManager t) : base(t)
    {
        // Only MottledSlag (2) and GaspingBurrows (3) set cavesPerChunk.
        baseHeight = 12; hillHeight = 10; peakHeight = 150; terrace = 16; cavesPerChunk = 2;
        regionTops = new Vox.mat[] { Vox.mat.SANDY_GRASS, Vox.mat.GRASS, Vox.mat.DRY_GRASS };
        subMat = Vox.mat.SLAG; cliffMat = Vox.mat.BASALT; deepMat = Vox.mat.DARK_GRANITE; edgeMat = Vox.mat.DARK_GRANITE_TO_SANDGRASS;
    }
}

public class SinkingWood : Biome
{
    public SinkingWood(TerrainManager t) : base(t)
    {
        baseHeight = 22; hillHeight = 15; peakHeight = 60;
        regionTops = new Vox.mat[] { Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.GRASS, Vox.mat.DRY_GRASS };
        edgeMat = Vox.mat.GRANITE_TO_SANDGRASS;
    }
}

public class SinkingCliffs : Biome
{
    public SinkingCliffs(TerrainManager t) : base(t)
    {
        baseHeight = 24; hillHeight = 15; peakHeight = 190; terrace = 22;
        regionTops = new Vox.mat[] { Vox.mat.DESERT_GRASS, Vox.mat.GRASS, Vox.mat.SANDY_GRASS };
        cliffMat = Vox.mat.BASALT; edgeMat = Vox.mat.BASALT_TO_SANDGRASS;
    }
}

public class GaspingBurrows : Biome
{
    public GaspingBurrows(TerrainManager t) : base(t)
    {
        baseHeight = 32; hillHeight = 18; peakHeight = 120; cavesPerChunk = 3;
        // GREY_GRASS appears twice in this array, so two of its three entries are the same
        // material.
        regionTops = new Vox.mat[] { Vox.mat.SAND, Vox.mat.GREY_GRASS, Vox.mat.GREY_GRASS };
        subMat = Vox.mat.ASH; cliffMat = Vox.mat.DARK_GRANITE; deepMat = Vox.mat.BASALT;
    }
}
