/*
 * Builds the scatter sets (voxel models strewn over terrain surfaces by material and height) and
 * the landmark sets (large single structures) for the current level's biome, then loads their
 * voxel data. LoadVoxelModels clears both lists and calls the builder methods that match
 * TerrainManager.instance.biome. It then appends the seaweed set, loads each scatter set's byte
 * files into models and gives it placement directions from its orientation. Last, it seeds Unity's
 * random generator with the terrain seed, picks and loads one asset per landmark set, and sets
 * isLoaded. A side-quest flag read from SaveLoad replaces the spirit tree with a demon portal in
 * some biomes, and removes the landmarks of Sinking Cliffs.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;


public class ScatterSets : MonoBehaviour {

    /// <summary>
    /// Only has effect in the editor: Awake writes it into the saved side-quest flag, and
    /// IsSideQuest also treats it as true.
    /// </summary>
    public bool forceAsSideQuest;
    /// <summary>
    /// Rebuilt from scratch by every LoadVoxelModels call, so values set in the scene are
    /// discarded.
    /// </summary>
    [HideInInspector]
    public List<LandmarkVoxelAssetSet> landmarks;

    [HideInInspector]
    public List<ScatterSet> scatterSets;

	/// <summary>
	/// Set true only as the last step of LoadVoxelModels, after every scatter model and chosen
	/// landmark model has been loaded.
	/// </summary>
	[HideInInspector]
	public bool isLoaded = false;

	// Use this for initialization
	void Awake () {
        // Writing the flag into SaveLoad, not just reading forceAsSideQuest, lets SinkingCliffs
        // see the editor override even though it checks only the saved flag.
        if (Application.isEditor && forceAsSideQuest)
        {
           SaveLoad.instance.SetAsBool("current_level_sidequest", true);
        }
	}

	public void LoadVoxelModels()
	{
		// New lists on each call, so calling this again does not duplicate sets from an earlier
		// load.
		scatterSets = new List<ScatterSet>();
        landmarks = new List<LandmarkVoxelAssetSet>();

        // Most biomes call a shared "Levels" method for scatter sets and a biome method for
        // landmarks; the call order only decides list order. A biome value not matched here gets
        // only the seaweed set and no landmarks.
        switch (TerrainManager.instance.biome)
        {
            case BiomeEnum.FLORID_VALE:
                FloridLevels();
                FloridVale();
                break;
            case BiomeEnum.FLORID_PEAKS:
                FloridLevels();
                FloridPeaks();
                break;
            case BiomeEnum.GOLDEN_FOREST:
                GoldenLevels();
                GoldenForest();
                break;
            case BiomeEnum.GOLDEN_WASTE:
                GoldenLevels();
                GoldenWaste();
                break;
            case BiomeEnum.MOTTLED_SWAMP:
                MottledSwamp();
                MottledLevels();
                break;
            case BiomeEnum.MOTTLED_SLAG:
                MottledLevels();
                MottledSlag();
                break;
            case BiomeEnum.SINKING_WOOD:
                SinkingWood();
                SinkingLevels();
                break;
            case BiomeEnum.SINKING_CLIFFS:
                SinkingLevels();
                SinkingCliffs();
                break;
            case BiomeEnum.GASPING_BURROWS:
                GaspingBurrows();
                break;
        }

        // Appended for every biome, after the biome sets, so seaweed is always the last scatter
        // set.
        AddSeaWeed();

		// These six Direction objects are shared, so the same instances end up in the direction
		// lists of many sets.
		var xp = new Direction (Direction.Axis.X, 1);
		var xn = new Direction (Direction.Axis.X, -1);
		var yp = new Direction (Direction.Axis.Y, 1);
		var yn = new Direction (Direction.Axis.Y, -1);
		var zp = new Direction (Direction.Axis.Z, 1);
		var zn = new Direction (Direction.Axis.Z, -1);

		foreach (var set in scatterSets)
		{
			// A set whose folder held no byte files gets neither models nor directions.
			if (set.byteFiles.Count == 0)
				continue;
			
			foreach (var file in set.byteFiles)
			{
				var m = new VoxelModel ();
				m.LoadVoxels (file);
				set.models.Add (m);                
			}

			// ANY gives all six axis directions, BELOW only -Y, ONTOP only +Y and SIDES the four
			// horizontal ones. Any other orientation value leaves the set's directions as they
			// were.
			if (set.orientation == Orientation.ANY)
			{
				set.directions.Add (xp);
				set.directions.Add (xn);
				set.directions.Add (yp);
				set.directions.Add (yn);
				set.directions.Add (zp);
				set.directions.Add (zn);
			}
			else if (set.orientation == Orientation.BELOW)
			{
				set.directions.Add (yn);
			}
			else if (set.orientation == Orientation.ONTOP)
			{
				set.directions.Add (yp);
			}
			else if (set.orientation == Orientation.SIDES)
			{
				set.directions.Add (xp);
				set.directions.Add (xn);
				set.directions.Add (zp);
				set.directions.Add (zn);
			}
		}

        // Seeding after the model loads and before the landmark picks makes the same terrain seed
        // choose the same landmark assets. This resets Unity's global generator, so it also fixes
        // later Random calls elsewhere.
        UnityEngine.Random.seed = TerrainManager.instance.seed;

        for (int j = 0; j < landmarks.Count; ++j)
        {
            // The int overload of Random.Range excludes the maximum, so with 3 assets the index is
            // 0, 1 or 2. Each landmark set therefore needs at least one asset.
            landmarks[j].asset = landmarks[j].assets[UnityEngine.Random.Range(0, landmarks[j].assets.Count)];
            landmarks[j].voxelModel = new VoxelModel();
            // Only the chosen asset's data is loaded; the other assets in the set stay unloaded.
            landmarks[j].voxelModel.LoadVoxels(landmarks[j].asset.data);
        }

		isLoaded = true;
	}

	/// <summary>
	/// Returns the first set whose type matches, or null. For example, a Gasping Burrows level has
	/// only a BOSS_SPAWN set, so asking for SPIRIT_TREE gives null, and so does any query before
	/// LoadVoxelModels has filled the list.
	/// </summary>
	public LandmarkVoxelAssetSet GetLandmark(VoxelLandmark type)
	{
		for (var i = 0; i < landmarks.Count; ++i)
		{
			if (landmarks[i].type == type)
			{
				return landmarks[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Loads a TextAsset from Resources on every call with no caching, so each call builds a new
	/// VoxelModel. A missing resource is logged and yields null.
	/// </summary>
	public VoxelModel LoadNewVoxelModel(string resourceName)
	{
		var file = Resources.Load (resourceName) as TextAsset;
		if (file == null)
		{
			Debug.LogError ("Missing voxel asset: " + resourceName);
			return null;
		}

		var m = new VoxelModel ();
		m.LoadVoxels (file);
		return m;
	}

	/// <summary>
	/// Loads every asset under "voxels/&lt;biomeFolder&gt;/spirit_trees/". Unlike
	/// CreateDemonPortalSet it does not add the set to landmarks, so the caller must add it and may
	/// first override the depth and width ranges, as FloridPeaks and SinkingCliffs do.
	/// </summary>
	LandmarkVoxelAssetSet CreateSpiritTreeSet(string biomeFolder)
	{
		var s = new LandmarkVoxelAssetSet ();
		s.type = VoxelLandmark.SPIRIT_TREE;
		s.LoadAllInFolder ("voxels/"+biomeFolder+"/spirit_trees/");
		s.cutOutRadius = 50;

		s.depthMinMax.Set (0.6f, 0.8f);
		s.widthMinMax.Set (0.2f, 0.8f);

        return s;
	}

	/// <summary>
	/// True when the saved flag is set, or in the editor when forceAsSideQuest is on.
	/// </summary>
	bool IsSideQuest()
	{
		return (SaveLoad.instance.GetAsBool ("current_level_sidequest") || (Application.isEditor && forceAsSideQuest));
	}

	/// <summary>
	/// Adds its set to landmarks directly. The callers return straight after it, so a side-quest
	/// level of those biomes has the portal and no spirit tree.
	/// </summary>
	void CreateDemonPortalSet()
	{
		var asset = new LandmarkVoxelAsset ();
		asset.SetByteFileResource ("voxels/temples/demon_portal_platform");
		asset.keyPoints.Add(new IntVec3(0, 25, 0));

		var set = new LandmarkVoxelAssetSet ();
		set.type = VoxelLandmark.QUEST_LANDMARK;
		set.assets.Add (asset);
		set.placeOnSurface = false;
		set.cutOutRadius = 40;

		// just for editor
		if (Application.isEditor)
		{
            // Only editor runs get the debug location; builds keep the set's default.
            set.useDebugLocation = true;
		}

        set.depthMinMax.Set (0.7f, 0.9f);
		set.widthMinMax.Set (0.2f, 0.8f);

        landmarks.Add(set);
	}

	/// <summary>
	/// Shared by both Florid biomes. The height ranges overlap, so between heights 75 and 80 on
	/// grass both lowland grasses and pines can be placed.
	/// </summary>
	void FloridLevels()
	{
		var lowlandGrasses = new ScatterSet ();
		scatterSets.Add (lowlandGrasses);
		lowlandGrasses.biome = BiomeColor.ANY;
		lowlandGrasses.numInLevel = 7000;
		lowlandGrasses.heightRange.Set (10, 80);
		lowlandGrasses.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS };
		lowlandGrasses.replaceAll = true;
		lowlandGrasses.AddAllByteFilesInFolder ("voxels/florid_peaks/lowland/");

		var pines = new ScatterSet ();
		scatterSets.Add (pines);
		pines.biome = BiomeColor.ANY;
        pines.numInLevel = 7000;
        pines.heightRange.Set (75, 230);
		pines.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.SNOW };
		pines.replaceAll = true;
		pines.AddAllByteFilesInFolder ("voxels/florid_peaks/pine/");


        var bushes = new ScatterSet ();
		scatterSets.Add (bushes);
		bushes.biome = BiomeColor.ANY;
		bushes.numInLevel = 8000;
		bushes.heightRange.Set (10, 200);
		bushes.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.SNOW, Vox.mat.GRANITE, Vox.mat.DARK_GRANITE, Vox.mat.BASALT };
		// ANY gives bushes all six directions in LoadVoxelModels, unlike the other sets here,
		// which keep the ScatterSet default.
		bushes.orientation = Orientation.ANY;
		bushes.replaceAll = false;
		bushes.AddAllByteFilesInFolder ("voxels/florid_peaks/bushes/");

		var buildings = new ScatterSet ();
		scatterSets.Add (buildings);
		buildings.biome = BiomeColor.ANY;
        buildings.numInLevel = 40;
		buildings.heightRange.Set (15, 240);
		buildings.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS, Vox.mat.SNOW };
		buildings.replaceAll = false;
        buildings.AddAllByteFilesInFolder("voxels/buildings/florid_peaks");
	}

	/// <summary>
	/// On a side quest the early return leaves only the demon portal; otherwise the level gets only
	/// the spirit tree.
	/// </summary>
	void FloridVale()
	{
        if (IsSideQuest())
        {
            CreateDemonPortalSet();
            return;
        }

        var spiritTree = CreateSpiritTreeSet("florid_peaks");
        landmarks.Add(spiritTree);
    }

	/// <summary>
	/// Ignores the side-quest flag. Every spirit tree asset loaded from the folder gets the same
	/// three key points, and the depth and width ranges replace the ones CreateSpiritTreeSet set. A
	/// surface-placed castle quest landmark follows.
	/// </summary>
	void FloridPeaks()
	{
        var spiritTree = CreateSpiritTreeSet ("florid_peaks");

		for (var i = 0; i < spiritTree.assets.Count; ++i) {
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (0, 40, 6));
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (-21, 20, -20));
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (26, 21, -20));
		}

		spiritTree.depthMinMax.Set (0.1f, 0.45f);
		spiritTree.widthMinMax.Set (0.15f, 0.85f);
		landmarks.Add (spiritTree);

		var castle = new LandmarkVoxelAsset ();
		castle.SetByteFileResource ("voxels/temples/silken_web_castle");
		castle.keyPoints.Add(new IntVec3(0, 27, 0));

		var castleSet = new LandmarkVoxelAssetSet ();
		castleSet.type = VoxelLandmark.QUEST_LANDMARK;
		castleSet.assets.Add (castle);
		castleSet.placeOnSurface = true;
		castleSet.cutOutRadius = 40;

        castleSet.depthMinMax.Set (0.5f, 0.9f);
		castleSet.widthMinMax.Set (0.15f, 0.85f);
		landmarks.Add (castleSet);
	}

	/// <summary>
	/// The two hill sets are split by biome colour, GREEN and RED, with different materials and
	/// heights; bushes and buildings use ANY.
	/// </summary>
	void GoldenLevels()
	{
		var greenHill = new ScatterSet ();
		scatterSets.Add (greenHill);
		greenHill.biome = BiomeColor.GREEN;
		greenHill.numInLevel = 2500;
		greenHill.heightRange.Set (13, 200);
		greenHill.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS };
		greenHill.replaceAll = true;
		greenHill.AddAllByteFilesInFolder ("voxels/golden_waste/inner_forest/");

		var redHill = new ScatterSet ();
		scatterSets.Add (redHill);
		redHill.biome = BiomeColor.RED;
        redHill.numInLevel = 5000;
        redHill.heightRange.Set (25, 220);
		redHill.foundOn.types = new Vox.mat[] { Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.BASALT, Vox.mat.SAND, Vox.mat.SANDY_GRASS };
		redHill.replaceAll = true;
		redHill.AddAllByteFilesInFolder ("voxels/golden_waste/outer_hills/");


		var bushes = new ScatterSet ();
		scatterSets.Add (bushes);
		bushes.biome = BiomeColor.ANY;
		bushes.numInLevel = 8000;
		bushes.heightRange.Set (10, 200);
		bushes.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS, Vox.mat.SANDSTONE, Vox.mat.PINK_STONE, Vox.mat.GRANITE, Vox.mat.BASALT, Vox.mat.DARK_GRANITE };
		bushes.orientation = Orientation.ANY;
		bushes.replaceAll = false;
		// Reuses the Florid bush models rather than a Golden folder.
		bushes.AddAllByteFilesInFolder ("voxels/florid_peaks/bushes/");

		var buildings = new ScatterSet ();
		scatterSets.Add (buildings);
		buildings.biome = BiomeColor.ANY;
        buildings.numInLevel = 25;
		buildings.heightRange.Set (14, 220);
		buildings.foundOn.types = new Vox.mat[] { Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS, Vox.mat.SANDSTONE, Vox.mat.PINK_STONE };
		buildings.replaceAll = false;
        buildings.AddAllByteFilesInFolder("voxels/buildings/golden_waste");
	}

	void GoldenForest()
	{
        if (IsSideQuest())
        {
            CreateDemonPortalSet();
            return;
        }

        var spiritTree = CreateSpiritTreeSet ("golden_waste");
        landmarks.Add(spiritTree);
    }

	/// <summary>
	/// Like FloridPeaks but keeps the default spirit tree depth and width. Its second key point is
	/// (-21, 28, -20), not (-21, 20, -20), and the sarcophagus is placed at depth 0.2 to 0.45.
	/// </summary>
	void GoldenWaste()
	{
        var spiritTree = CreateSpiritTreeSet("golden_waste");

		for (var i = 0; i < spiritTree.assets.Count; ++i) {
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (0, 40, 6));
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (-21, 28, -20));
			spiritTree.assets[i].keyPoints.Add (new IntVec3 (26, 21, -20));
		}

        landmarks.Add(spiritTree);

		var castle = new LandmarkVoxelAsset ();
		castle.SetByteFileResource ("voxels/temples/horik_sarcophagus");
		castle.keyPoints.Add(new IntVec3(-2, 25, -2));

		var castleSet = new LandmarkVoxelAssetSet ();
		castleSet.type = VoxelLandmark.QUEST_LANDMARK;
		castleSet.assets.Add (castle);
		castleSet.placeOnSurface = true;
		castleSet.cutOutRadius = 35;

        castleSet.depthMinMax.Set (0.2f, 0.45f);
		castleSet.widthMinMax.Set (0.15f, 0.85f);
		landmarks.Add (castleSet);
	}

	void MottledLevels()
	{
		// One array instance is assigned to both mainPlateau and bushes, so changing its elements
		// later changes both sets' allowed materials.
		var plateauTypes = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.SANDY_GRASS, Vox.mat.DRY_GRASS, Vox.mat.BASALT_TO_SANDGRASS, Vox.mat.GRANITE_TO_SANDGRASS, Vox.mat.DARK_GRANITE_TO_SANDGRASS, Vox.mat.SAND
		};

		var mainPlateau = new ScatterSet ();
		scatterSets.Add (mainPlateau);
		mainPlateau.biome = BiomeColor.ANY;
		mainPlateau.numInLevel = 6000;
		mainPlateau.heightRange.Set (15, 240);
		mainPlateau.foundOn.types = plateauTypes;
		mainPlateau.replaceAll = true;
		mainPlateau.AddAllByteFilesInFolder ("voxels/mottled_slag/plateau/");

		var swamps = new ScatterSet ();
		scatterSets.Add (swamps);
		swamps.biome = BiomeColor.ANY;
		swamps.numInLevel = 3000;
		swamps.heightRange.Set (2, 25);
		swamps.foundOn.types = new Vox.mat[] { Vox.mat.SAND, Vox.mat.SANDY_GRASS };
		swamps.replaceAll = true;
		swamps.AddAllByteFilesInFolder ("voxels/mottled_slag/swamp/");

		var bushes = new ScatterSet ();
		scatterSets.Add (bushes);
		bushes.biome = BiomeColor.ANY;
		bushes.numInLevel = 6000;
		bushes.heightRange.Set (13, 200);
		bushes.foundOn.types = plateauTypes;
		bushes.replaceAll = false;
		bushes.orientation = Orientation.ANY;
		bushes.AddAllByteFilesInFolder ("voxels/mottled_slag/bushes/");

		var buildings = new ScatterSet ();
		scatterSets.Add (buildings);
		buildings.biome = BiomeColor.ANY;
        buildings.numInLevel = 25;
		// Buildings appear only on sand between heights 3 and 9, which overlaps the seaweed range
		// of 0 to 8 on sand.
		buildings.heightRange.Set (3, 9);
		buildings.foundOn.types = new Vox.mat[] {
			Vox.mat.SAND
		};
		buildings.replaceAll = true;
        buildings.AddAllByteFilesInFolder("voxels/buildings/mottled_slag");

	}

	/// <summary>
	/// Called before MottledLevels, so in this biome the landmark is added before the scatter sets.
	/// The order affects only list order.
	/// </summary>
	void MottledSwamp()
	{
        if (IsSideQuest())
        {
            CreateDemonPortalSet();
            return;
        }

        var spiritTree = CreateSpiritTreeSet ("mottled_swamp");
        landmarks.Add(spiritTree);
    }

	/// <summary>
	/// Ignores the side-quest flag and always adds both the spirit tree and the demon portal. The
	/// tree set has one explicit asset, so the key point loop runs once.
	/// </summary>
	void MottledSlag()
	{
		var spiritTree = new LandmarkVoxelAsset ();
		spiritTree.SetByteFileResource ("voxels/mottled_slag/spirit_trees/mottled_slag_spirit_tree_02");

		var spiritTreeSet = new LandmarkVoxelAssetSet ();
		spiritTreeSet.type = VoxelLandmark.SPIRIT_TREE;
		spiritTreeSet.assets.Add (spiritTree);
		spiritTreeSet.cutOutRadius = 10;

		spiritTreeSet.depthMinMax.Set(0.6f, 0.75f);
		spiritTreeSet.widthMinMax.Set (0.2f, 0.8f);
		spiritTreeSet.placeOnSurface = false;
		// The offset lifts the tree 120 units, and it is also added to two of the three key points
		// below.
		spiritTreeSet.offset.Set (0, 120, 0);

		for (var i = 0; i < spiritTreeSet.assets.Count; ++i) {
			spiritTreeSet.assets[i].keyPoints.Add (new IntVec3 (0, 18, 0));
			// (0, 11, 8) plus the offset (0, 120, 0) gives (0, 131, 8). The first key point, (0,
			// 18, 0), is added without the offset.
			spiritTreeSet.assets[i].keyPoints.Add (new IntVec3 (0, 11, 8) + spiritTreeSet.offset);
			spiritTreeSet.assets[i].keyPoints.Add (new IntVec3 (-8, 11, 0) + spiritTreeSet.offset);
		}

		landmarks.Add (spiritTreeSet);

		var portal = new LandmarkVoxelAsset ();
		portal.SetByteFileResource ("voxels/temples/demon_portal_platform");
		portal.keyPoints.Add (new IntVec3 (0, 25, 0));
		portal.keyPoints.Add (new IntVec3 (10, 18, 0));

		var portalSet = new LandmarkVoxelAssetSet ();
		portalSet.type = VoxelLandmark.QUEST_LANDMARK;
		portalSet.assets.Add (portal);

		portalSet.placeOnSurface = false;
		portalSet.cutOutRadius = 40;

		portalSet.depthMinMax.Set (0.1f, 0.4f);
		portalSet.widthMinMax.Set (0.2f, 0.8f);
		landmarks.Add (portalSet);
	}

	/// <summary>
	/// lowland_a (RED_OR_BLUE) and lowland_b (GREEN) share the height range 13 to 45 and the same
	/// materials, so biome colour alone decides which lowland models appear. The high set starts
	/// where they end, at 45.
	/// </summary>
	void SinkingLevels()
	{
		var high = new ScatterSet ();
		scatterSets.Add (high);
		high.biome = BiomeColor.ANY;
		high.numInLevel = 5000;
		high.heightRange.Set (45, 240);
		high.foundOn.types = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SANDY_GRASS
		};
		high.replaceAll = true;
		high.AddAllByteFilesInFolder ("voxels/sinking_cliffs/high_altitude");

		var low_a = new ScatterSet ();
		scatterSets.Add (low_a);
		low_a.biome = BiomeColor.RED_OR_BLUE;
        low_a.numInLevel = 5000;
        low_a.heightRange.Set (13, 45);
		low_a.foundOn.types = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SANDY_GRASS
		};
		low_a.replaceAll = true;
		low_a.AddAllByteFilesInFolder ("voxels/sinking_cliffs/lowland_a/");

		var low_b = new ScatterSet ();
		scatterSets.Add (low_b);
		low_b.biome = BiomeColor.GREEN;
        low_b.numInLevel = 5000;
        low_b.heightRange.Set (13, 45);
		low_b.foundOn.types = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SANDY_GRASS
		};
		low_b.replaceAll = true;
		low_b.AddAllByteFilesInFolder ("voxels/sinking_cliffs/lowland_b/");

		var bushes = new ScatterSet ();
		scatterSets.Add (bushes);
		bushes.biome = BiomeColor.ANY;
		bushes.numInLevel = 6000;
		bushes.heightRange.Set (13, 240);
		bushes.foundOn.types = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS, Vox.mat.BASALT, Vox.mat.GRANITE, Vox.mat.DARK_GRANITE,
		};
		bushes.orientation = Orientation.ANY;
		bushes.replaceAll = false;
		bushes.AddAllByteFilesInFolder ("voxels/sinking_cliffs/bushes/");

		var buildings = new ScatterSet ();
		scatterSets.Add (buildings);
		buildings.biome = BiomeColor.ANY;
        buildings.numInLevel = 50;
		buildings.heightRange.Set (20, 220);
		buildings.foundOn.types = new Vox.mat[] {
			Vox.mat.GRASS, Vox.mat.DRY_GRASS, Vox.mat.DESERT_GRASS, Vox.mat.LIGHT_DESERT_GRASS, Vox.mat.SAND, Vox.mat.SANDY_GRASS
		};
		buildings.replaceAll = false;
        buildings.AddAllByteFilesInFolder("voxels/buildings/sinking_cliffs");
    }

	void SinkingWood()
	{
        if (IsSideQuest())
        {
            CreateDemonPortalSet();
            return;
        }

        var forestSpiritTrees = CreateSpiritTreeSet ("sinking_cliffs");
        landmarks.Add(forestSpiritTrees);
    }

	/// <summary>
	/// Checks only the saved flag, not IsSideQuest; in the editor, Awake has already copied
	/// forceAsSideQuest into it. On a side quest this biome gets no landmarks at all, not even a
	/// demon portal.
	/// </summary>
	void SinkingCliffs()
	{
        if (SaveLoad.instance.GetAsBool("current_level_sidequest"))
        {
            return;
        }

        var cliffsSpiritTrees = CreateSpiritTreeSet ("sinking_cliffs");
        cliffsSpiritTrees.depthMinMax.Set(0.2f, 0.45f);
        cliffsSpiritTrees.widthMinMax.Set(0.15f, 0.85f);
        landmarks.Add(cliffsSpiritTrees);

        var temple = new LandmarkVoxelAsset ();
		temple.SetByteFileResource ("voxels/temples/pazuzu_tree_house_temple");
		temple.keyPoints.Add(new IntVec3(-4, 92, 0));

		var templeSet = new LandmarkVoxelAssetSet ();
		templeSet.type = VoxelLandmark.QUEST_LANDMARK;
		templeSet.assets.Add (temple);
		templeSet.placeOnSurface = false;
		templeSet.cutOutRadius = 45;

        templeSet.depthMinMax.Set (0.5f, 0.9f);
		templeSet.widthMinMax.Set (0.15f, 0.85f);
		landmarks.Add (templeSet);
	}

	/// <summary>
	/// Builds both the landmark and every scatter set itself, because GASPING_BURROWS has no shared
	/// "Levels" method. It ignores the side-quest flag.
	/// </summary>
	void GaspingBurrows()
	{
		var teethBoss = new LandmarkVoxelAsset ();
		teethBoss.SetByteFileResource ("voxels/gasping_burrows/prime_torment_castle");
		teethBoss.keyPoints.Add(new IntVec3(-19, 217, -1));
		teethBoss.keyPoints.Add(new IntVec3(0, 203, 0));

		var teethSet = new LandmarkVoxelAssetSet ();
		teethSet.type = VoxelLandmark.BOSS_SPAWN;
		teethSet.assets.Add (teethBoss);
		// A cut-out radius of 0, where other landmark sets here use 10 to 50, with a 200-unit
		// vertical offset. The key points (-19, 217, -1) and (0, 203, 0) lie just above that
		// offset.
		teethSet.cutOutRadius = 0;
		teethSet.offset = new IntVec3 (0, 200, 0);

		// The editor places the boss at depth 0.2 to 0.3 instead of 0.6 to 0.7 in builds.
		if (Application.isEditor)
		{
			teethSet.depthMinMax.Set (0.2f, 0.3f);
		}
		else
		{
			teethSet.depthMinMax.Set (0.6f, 0.7f);
		}

		teethSet.widthMinMax.Set(0.35f, 0.55f);
		landmarks.Add (teethSet);


		var high = new ScatterSet ();
		scatterSets.Add (high);
		high.biome = BiomeColor.ANY;
		high.numInLevel = 6000;
		high.heightRange.Set (80, 150);
		high.foundOn.types = new Vox.mat[] {
			Vox.mat.GREY_GRASS
		};
		high.replaceAll = true;
		high.AddAllByteFilesInFolder ("voxels/gasping_burrows/high_altitude");

		var low_a = new ScatterSet ();
		scatterSets.Add (low_a);
		// Only this lowland set is restricted by biome colour, GREEN_OR_BLUE; the desert set
		// covers any colour on sand and sandstone.
		low_a.biome = BiomeColor.GREEN_OR_BLUE;
		low_a.numInLevel = 4000;
		low_a.heightRange.Set (20, 60);
		low_a.foundOn.types = new Vox.mat[] {
			Vox.mat.GREY_GRASS
		};
		low_a.replaceAll = true;
		low_a.AddAllByteFilesInFolder ("voxels/gasping_burrows/grassland");

		var low_b = new ScatterSet ();
		scatterSets.Add (low_b);
		low_b.biome = BiomeColor.ANY;
		low_b.numInLevel = 4000;
		low_b.heightRange.Set (13, 45);
		low_b.foundOn.types = new Vox.mat[] {
			Vox.mat.SAND, Vox.mat.SANDSTONE
		};
		low_b.replaceAll = true;
		low_b.AddAllByteFilesInFolder ("voxels/gasping_burrows/desert");

		var bushes = new ScatterSet ();
		scatterSets.Add (bushes);
		bushes.biome = BiomeColor.ANY;
		bushes.numInLevel = 6000;
		bushes.heightRange.Set (10, 200);
		bushes.foundOn.types = new Vox.mat[] {
			Vox.mat.GREY_GRASS,
		};
		bushes.replaceAll = false;
		bushes.AddAllByteFilesInFolder ("voxels/gasping_burrows/bushes/");

		var buildings = new ScatterSet ();
		scatterSets.Add (buildings);
		buildings.biome = BiomeColor.ANY;
        buildings.numInLevel = 50;
		buildings.heightRange.Set (14, 150);
		buildings.foundOn.types = new Vox.mat[] {
			Vox.mat.GREY_GRASS,
		};
		buildings.replaceAll = false;
        buildings.AddAllByteFilesInFolder("voxels/buildings/gasping_burrows");
    }

	/// <summary>
	/// Added for every biome by LoadVoxelModels. It covers sand from height 0 to 8 with 8000 models
	/// and keeps the ScatterSet default orientation.
	/// </summary>
	void AddSeaWeed()
	{
		var seaweed = new ScatterSet ();
		scatterSets.Add (seaweed);
		seaweed.biome = BiomeColor.ANY;
		seaweed.numInLevel = 8000;
		seaweed.heightRange.Set (0, 8);
		seaweed.foundOn.types = new Vox.mat[] {
			Vox.mat.SAND,
		};
		seaweed.replaceAll = false;
		seaweed.AddAllByteFilesInFolder ("voxels/seaweed/");
	}
}
