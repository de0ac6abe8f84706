/// <summary>
/// Allowed biome colours. The combined entries accept either of the two named colours.
/// </summary>
public enum BiomeColor
{
    RED,
    GREEN,
    BLUE,
    RED_OR_GREEN,
    RED_OR_BLUE,
    GREEN_OR_BLUE,
    ANY,
}

public enum BiomeEnum
{
    DEEPROOT_GROVE,
    FLORID_VALE,
    FLORID_PEAKS,
    GOLDEN_FOREST,
    GOLDEN_WASTE,
    MOTTLED_SWAMP,
    MOTTLED_SLAG,
    SINKING_WOOD,
    SINKING_CLIFFS,
    GASPING_BURROWS,
    // TerrainManager names BIOME_UNKNOWN for an unset (0) saved biome; an alias of 0 keeps every
    // saved number where it is.
    BIOME_UNKNOWN = DEEPROOT_GROVE,
}
