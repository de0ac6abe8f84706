/// <summary>
/// A biome of the world. This part holds the display names; the generator is written with the
/// terrain.
/// </summary>
public partial class Biome
{
	/// <summary>
	/// Display names, indexed by BiomeEnum.
	/// </summary>
	public static string[] Labels = {
		"Deeproot Grove",
		"Florid Vale",
		"Florid Peaks",
		"Golden Forest",
		"Golden Waste",
		"Mottled Swamp",
		"Mottled Slag",
		"Sinking Wood",
		"Sinking Cliffs",
		"Gasping Burrows",
	};
}
