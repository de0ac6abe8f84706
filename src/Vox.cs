/// <summary>
/// Voxel materials and their per-material flags. A voxel stores its material as a byte: 0 is air,
/// the first values are the terrain's own materials, the rest are the palette that voxel models are
/// painted with. TREASURE (79), TRAP (112) and ENEMY (120) mark spots that become seed prefabs.
/// Every byte is a material, so the tables have 256 entries and can be indexed by any voxel.
/// </summary>
public static class Vox
{
    public enum mat
    {
        AIR, GRASS, DRY_GRASS, SNOW, GRANITE, DARK_GRANITE, BASALT, DESERT_GRASS, LIGHT_DESERT_GRASS, SAND,
        SANDY_GRASS, SANDSTONE, PINK_STONE, BASALT_TO_SANDGRASS, GRANITE_TO_SANDGRASS,
        DARK_GRANITE_TO_SANDGRASS, GREY_GRASS, DIRT, MUD, SLAG, ASH, ICE, WOOD, DARK_WOOD, LEAVES,
        DRY_LEAVES, PINE_NEEDLES, FLOWERS, SEAWEED, BRICK, ROOF_TILE, GOLD, P32, P33, P34, P35, P36, P37,
        P38, P39, P40, P41, P42, P43, P44, P45, P46, P47, P48, P49, P50, P51, P52, P53, P54, P55, P56, P57,
        P58, P59, P60, P61, P62, P63, P64, P65, P66, P67, P68, P69, P70, P71, P72, P73, P74, P75, P76, P77,
        P78, TREASURE, P80, P81, P82, P83, P84, P85, P86, P87, P88, P89, P90, P91, P92, P93, P94, P95, P96,
        P97, P98, P99, P100, P101, P102, P103, P104, P105, P106, P107, P108, P109, P110, P111, TRAP, P113,
        P114, P115, P116, P117, P118, P119, ENEMY, P121, P122, P123, P124, P125, P126, P127, P128, P129,
        P130, P131, P132, P133, P134, P135, P136, P137, P138, P139, P140, P141, P142, P143, P144, P145, P146,
        P147, P148, P149, P150, P151, P152, P153, P154, P155, P156, P157, P158, P159, P160, P161, P162, P163,
        P164, P165, P166, P167, P168, P169, P170, P171, P172, P173, P174, P175, P176, P177, P178, P179, P180,
        P181, P182, P183, P184, P185, P186, P187, P188, P189, P190, P191, P192, P193, P194, P195, P196, P197,
        P198, P199, P200, P201, P202, P203, P204, P205, P206, P207, P208, P209, P210, P211, P212, P213, P214,
        P215, P216, P217, P218, P219, P220, P221, P222, P223, P224, P225, P226, P227, P228, P229, P230, P231,
        P232, P233, P234, P235, P236, P237, P238, P239, P240, P241, P242, P243, P244, P245, P246, P247, P248,
        P249, P250, P251, P252, P253, P254, P255,
    }

    public const int COUNT = 256;

    public static bool[] grass = new bool[COUNT];       // grass tufts grow on it
    public static bool[] evergreen = new bool[COUNT];   // foliage that stays green
    public static bool[] transparent = new bool[COUNT]; // faces behind it are drawn
    public static bool[] ground = new bool[COUNT];      // natural ground, not part of a model
    public static AudioMat[] audio = new AudioMat[COUNT];

    static Vox()
    {
        foreach (mat m in new[] { mat.GRASS, mat.DRY_GRASS, mat.DESERT_GRASS, mat.LIGHT_DESERT_GRASS, mat.SANDY_GRASS, mat.GREY_GRASS,
                                  mat.BASALT_TO_SANDGRASS, mat.GRANITE_TO_SANDGRASS, mat.DARK_GRANITE_TO_SANDGRASS })
        {
            grass[(int)m] = true;
        }
        evergreen[(int)mat.PINE_NEEDLES] = true;
        foreach (mat m in new[] { mat.LEAVES, mat.DRY_LEAVES, mat.PINE_NEEDLES, mat.FLOWERS, mat.SEAWEED })
        {
            transparent[(int)m] = true;
            audio[(int)m] = AudioMat.FOLIAGE;
        }
        for (int i = 1; i < COUNT; i++)
        {
            ground[i] = i <= (int)mat.ICE;
            if (transparent[i]) { continue; }
            audio[i] = (grass[i] || i == (int)mat.DIRT || i == (int)mat.MUD) ? AudioMat.DIRT
                     : (i == (int)mat.SAND || i == (int)mat.SNOW || i == (int)mat.ASH) ? AudioMat.SAND
                     : AudioMat.STONE;
        }
    }
}
