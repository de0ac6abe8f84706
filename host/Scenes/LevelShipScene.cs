// The level scene's ship and interface: the level's UI (ArgonMain with its panels and the loading
// panel), the ship that flies in while the world loads (LevelStartingOnShip, Ship) and its mooring,
// the in-level tutorial, the grass, the object pool, the clouds, the placeholder of the one prefab the
// terrain seeds that no item builds, and the debris of a destroyed block. BuildLevel calls it after the
// terrain.
using radium;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    // The in-level tutorial's slides are pictures (missing art): each stands here as its caption.
    public static readonly string[] TutorialSlides = { "Tutorial 1 of 3", "Tutorial 2 of 3", "Tutorial 3 of 3" };

    static void BuildLevelShip()
    {
        RegisterTerrainPlaceholders();

        // First of the interface, so that it wakes before the objects that read InputControl.instance.
        var input = new GameObject("InputControl").AddComponent<InputControl>();
        var timeOfDay = GameObject.Find("/TimeOfDay").GetComponent<TimeOfDay>();
        var camera = GameObject.Find("/Main Camera");
        var blur = camera.AddComponent<BlurOptimized>();
        blur.enabled = false;

        var grass = GameObject.Find("/Terrain").AddComponent<GrassScatter>();
        for (int i = 0; i < GrassScatter.NUM_SETS; i++) grass.grassMeshes[i] = Resources.Load<Mesh>("models/grass_" + i); // art

        var pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        pool.inactiveGrp = new GameObject("inactive");
        pool.activeGrp = new GameObject("active");
        pool.inactiveGrp.transform.parent = pool.activeGrp.transform.parent = pool.transform;

        var clouds = new GameObject("Clouds").AddComponent<CloudManager>();
        clouds.cloudGroup = new GameObject("CloudGroup").transform;
        for (int i = 0; i < 8; i++) new GameObject("Cloud" + i).transform.parent = clouds.cloudGroup;
        clouds.speedRange = new Vector2(0.02f, 0.05f);
        clouds.sizeRange = new Vector2(20f, 60f);
        clouds.minPosition = new Vector3(-200f, 180f, 0f);
        clouds.maxPosition = new Vector3(levelChunksAlong * 32f + 200f, 220f, levelChunksAlong * 32f);

        // The interface; ArgonMain comes before LevelStartingOnShip, so it hides its panels in
        // Start before the ship shows the loading panel.
        var canvas = UI("LevelCanvas", null);
        canvas.AddComponent<Canvas>();
        var main = new GameObject("ArgonMain").AddComponent<ArgonMain>();
        main.input = input;
        main.blur = blur;
        main.toggleUI = UI("UI", canvas.transform);
        main.gameplayOverlay = UI("GameplayOverlay", main.toggleUI.transform);
        main.hudPanel = UI("HUD", main.toggleUI.transform);
        main.interactablePanel = UI("Interactable", main.toggleUI.transform);
        main.spellPanel = UI("SpellSelector", main.toggleUI.transform);
        main.craftingPanel = UI("Crafting", main.toggleUI.transform);
        main.pausePanel = UI("Pause", canvas.transform);
        Label("Title", main.pausePanel.transform, "Paused");
        main.deathPanel = UI("Death", canvas.transform);
        main.levelCompletePanel = UI("LevelComplete", canvas.transform);
        main.loadingPanel = UI("Loading", canvas.transform);
        var black = UI("Black", canvas.transform);
        black.AddComponent<Image>().color = Color.black;
        main.black = black.AddComponent<CanvasGroup>();

        var progress = UI("Progress", main.loadingPanel.transform);
        Label("Text", progress.transform, "Loading");
        var bar = UI("Bar", progress.transform);
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 20f);
        bar.AddComponent<Image>();
        var ready = UI("Ready", main.loadingPanel.transform);
        Label("Text", ready.transform, "Press any button to begin").gameObject.AddComponent<ArgonAnimateTextPulse>(); // pulses while time stands still

        // The ship, moored off the island's west edge, its starboard side over the edge; it flies in from
        // 300 units further west while loading. Its root stands on the sea, the ship above it as high as
        // the ground of the edge makes it (ShipMooring).
        var shipRoot = new GameObject("ShipRoot").transform;
        shipRoot.position = new Vector3(-2f, 10f, levelChunksAlong * 16f);
        var body = Child("Ship", shipRoot);
        body.gameObject.AddComponent<ShipMooring>().deckZ = levelChunksAlong * 16;
        var ship = body.gameObject.AddComponent<Ship>();
        ship.animationRoot = Child("Model", body);
        ship.timeOfDay = timeOfDay;
        ship.main = camera.GetComponent<Camera>();
        ship.clothComponent = Child("Sail", ship.animationRoot).gameObject.AddComponent<Cloth>();
        ship.meshesToHide = new[] { Child("Rigging", ship.animationRoot).gameObject };
        ship.smoke = Child("Smoke", ship.animationRoot).gameObject.AddComponent<ParticleSystem>();
        ship.furnaceMaterial = Resources.Load<Material>("materials/ship_furnace"); // art
        ship.shipLight = Child("Light", ship.animationRoot).gameObject.AddComponent<Light>();
        ship.hidingMotwort = Child("HidingMotwort", ship.animationRoot).gameObject;
        ship.furnaceInteractable = Child("Furnace", ship.animationRoot).gameObject.AddComponent<InteractableItem>();
        ship.spawnPoint = Child("SpawnPoint", ship.animationRoot, new Vector3(0f, 2f, 0f)).gameObject;
        // The player hidden here "reappears above ship" seconds later, where the deck may have bobbed 4 up.
        ship.hidingPoint = Child("HidingPoint", ship.animationRoot, new Vector3(0f, 8f, -2f)).gameObject;
        var particles = Child("Particles", ship.animationRoot).gameObject;
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<FadeOffParticles>();

        var camToggle = camera.AddComponent<ToggleTargetCam>();
        camToggle.target = ToggleTargetCam.TargetCameraEnum.SHIP;
        camToggle.shipCam = Child("ShipCam", body, new Vector3(-20f, 10f, 0f));
        camToggle.hidingCam = Child("HidingCam", body, new Vector3(0f, 6f, -12f));
        ship.toggleCam = camToggle;

        var tutorial = UI("Tutorial", canvas.transform, false).AddComponent<TutorialManager>();
        tutorial.panels = new GameObject[TutorialSlides.Length];
        for (int i = 0; i < TutorialSlides.Length; i++)
        {
            tutorial.panels[i] = UI("Slide" + (i + 1), tutorial.transform);
            Label("Text", tutorial.panels[i].transform, TutorialSlides[i]);
        }
        tutorial.nextClip = EngineHost.Clip("sounds/ui/next", 0.3f);

        var start = new GameObject("LevelStartingOnShip").AddComponent<LevelStartingOnShip>();
        start.avatarToHide = Child("Avatar", ship.animationRoot).gameObject;
        start.playerPrefab = Resources.Load<GameObject>("player/player"); // host/Prefabs/PlayerPrefab.cs
        start.playerSpawnPoint = ship.spawnPoint.transform;
        start.playersGroup = new GameObject("Players").transform;
        start.camToggle = camToggle;
        start.tutorialManager = tutorial;
        start.loadingPanel = main.loadingPanel;
        start.progressBar.bar = bar;
        start.progress = progress;
        start.ready = ready;
        start.leftWheel = Child("LeftWheel", ship.animationRoot, new Vector3(-3f, 0f, 0f));
        start.rightWheel = Child("RightWheel", ship.animationRoot, new Vector3(3f, 0f, 0f));
        start.shipParticles = particles;
        start.shipRoot = shipRoot;
        start.timeOfDay = timeOfDay;
    }

    static Transform Child(string name, Transform parent, Vector3 local = default(Vector3))
    {
        var t = new GameObject(name).transform;
        t.parent = parent;
        t.localPosition = local;
        return t;
    }

    // The retch cap, which the terrain seeds but no item or collectable names, stands as a plain
    // placeholder (registered with its chunk, so it is switched with its distance); then the debris of a
    // destroyed block.
    static readonly string[] terrainPrefabs = {
        "static/retch_cap_prefab" };

    static void RegisterTerrainPlaceholders()
    {
        foreach (string path in terrainPrefabs)
        {
            string name = path.Substring(path.IndexOf('/') + 1);
            EngineHost.RegisterAsset("terrain_prefabs/" + path, EngineHost.Prefab(name, p => p.AddComponent<ScatteredPrefab>()));
        }
        // built inactive, so the copies the pool makes wake only when handed out
        EngineHost.RegisterAsset("loot/terrain_debris", EngineHost.Prefab("terrain_debris", p =>
        {
            p.SetActive(false);
            p.AddComponent<BoxCollider>();
            p.AddComponent<Rigidbody>();
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/terrain_debris"); // art
            p.AddComponent<AudioSource>();
            p.AddComponent<TerrainDebris>().spawnClip = EngineHost.Clip("sounds/terrain/debris", 0.2f);
        }));
        // the pool keeps these, though no code takes one (TerrainPrefabSeed seeds the terrain's prefabs)
        EngineHost.RegisterAsset("misc/prefab_seeder", EngineHost.Prefab("prefab_seeder", p => { p.SetActive(false); p.AddComponent<PrefabSeeder>(); }));
    }
}

// The world is new at each start, so the ship's height comes from it: once the island's edge beside the
// deck is in, the ship (under the root that the loading flies) stands a short step above the highest
// ground of the edge's first three columns along the deck, which its starboard side reaches over.
public class ShipMooring : MonoBehaviour
{
    public int deckZ; // the world voxel z of the deck's middle

    void Update()
    {
        TerrainManager terrain = TerrainManager.instance;
        if (!terrain.chunks_active.ContainsKey(terrain.WorldVoxelToChunkCoord(new IntVec3(0, 0, deckZ - 7)))
            || !terrain.chunks_active.ContainsKey(terrain.WorldVoxelToChunkCoord(new IntVec3(0, 0, deckZ + 7)))) return;
        int top = 0;
        for (int x = 0; x < 3; x++)
            for (int z = deckZ - 7; z <= deckZ + 7; z++)
                for (int y = 255; y > top; y--)
                    if (terrain.GetWorldVoxel(new IntVec3(x, y, z)) != 0) { top = y; break; }
        // the deck's top, 2 above the model that bobs 2 up and down round this place, stays 1 to 5 above
        // that ground (whose surface is a voxel above the top one)
        transform.localPosition = new Vector3(0f, top + 2f - transform.parent.position.y, 0f);
        enabled = false;
    }
}
