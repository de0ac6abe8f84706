using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The enemies in the level scene, on a world of one chunk whose ground the test flattens at height 20:
/// the seeds place them, they see, follow and hurt the player, die of its damage and drop their loot,
/// and the ghasts come at night.
public class EnemyTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    float Health { get { return player.damageable.hitPoints; } }

    /// A new game's level loaded, the ground flat, and the player put in at a spot.
    void Level(Vector3 at, params (string key, int value)[] keys)
    {
        terrain = LoadOneChunkLevel(save => { foreach (var (key, value) in keys) save.SetInt(key, value); }, out _);
        var start = Find<LevelStartingOnShip>();
        Type("wait 0.1");
        Set(0, 1, 0, 31, 19, 31, Vox.mat.GRASS);
        Set(0, 20, 0, 31, 255, 31, Vox.mat.AIR);
        ClearSeeds();

        Object.Destroy(start);
        var root = (GameObject)Object.Instantiate(start.playerPrefab, at, Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        TimeOfDay.instance.timeOfDay = 0.2f;
        EnemyManager.instance.enabled = true;
        Type("wait 0.5");
        // fed, so that its hunger (10 every 20 s) is not the first hurt that a test awaits
        player.EatItem(player.inventory.GetResource(Collectables.RYE));
    }

    void Set(int x0, int y0, int z0, int x1, int y1, int z1, Vox.mat m)
    {
        for (int x = x0; x <= x1; x++)
            for (int y = y0; y <= y1; y++)
                for (int z = z0; z <= z1; z++)
                    terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels.SetVoxel(new IntVec3(x, y, z), (byte)m);
    }

    // The enemy that a terrain seed places, and it put in at a spot as the seed puts it.
    static GameObject Prefab(string seed)
    {
        GameObject s = Resources.Load<GameObject>("terrain_prefabs/actors/" + seed);
        return (GameObject)s.GetComponents<MonoBehaviour>().Select(b => b.GetType().GetField("prefab")?.GetValue(b)).First(p => p != null);
    }

    static GameObject Spawn(string seed, Vector3 at)
    {
        GameObject prefab = Prefab(seed);
        var obj = (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
        obj.transform.parent = GameObject.Find("/PREFABS").transform;
        return obj;
    }

    [Fact]
    public void EachSeedPlacesItsEnemyOnTheGroundAWallACeilingInTheAirOrUnderWater()
    {
        Level(new Vector3(2.5f, 20f, 2.5f));
        // a roof over one corner, a wall in the middle, a pit under the water in another corner
        Set(20, 30, 20, 31, 31, 31, Vox.mat.GRANITE);
        Set(14, 20, 4, 15, 28, 12, Vox.mat.GRANITE);
        Set(20, 2, 0, 31, 19, 10, Vox.mat.AIR);
        string[] seeds = { "bones_seed", "hell_knight_seed", "hell_bat_seed", "warden_seed", "vile_shaman_seed", "noxious_wisp_seed",
            "spinefish_seed", "waspet_seed", "root_boil_seed", "dark_spikes_seeder", "dark_rose_bush_prefab" };
        Transform prefabs = GameObject.Find("/PREFABS").transform;
        // each goes where the terrain's seed puts it: the chunk's corner, or a grass block for the bush
        foreach (string seed in seeds)
        {
            var obj = (GameObject)Object.Instantiate(Resources.Load<GameObject>("terrain_prefabs/actors/" + seed),
                seed == "dark_rose_bush_prefab" ? new Vector3(4.5f, 20f, 28.5f) : Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(prefabs);
        }
        Type("wait 6");
        Assert.Empty(EngineHost.exceptions);
        string[] placed = prefabs.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();
        Assert.Equal(new[] { "bones", "dark_rose_bush", "dark_spike", "dark_spikes", "hell_bat", "hell_knight", "noxious_cloud", "noxious_wisp",
            "root_boil", "spinefish", "vile_shaman", "warden", "waspet_nest" }, placed.Distinct().OrderBy(n => n));
        Vector3 At(string name) { return prefabs.Cast<Transform>().First(t => t.name.StartsWith(name)).position; }
        // the walkers stand on a floor, the boil grows on a wall and the nest hangs from a ceiling: solid
        // behind them, air before them
        foreach (string name in new[] { "bones", "hell_knight", "root_boil", "waspet_nest" })
        {
            Transform t = prefabs.Cast<Transform>().First(c => c.name.StartsWith(name));
            Assert.True(terrain.GetWorldVoxel(terrain.WorldSpaceToWorldVoxel(t.position + t.up * 0.5f)) == 0
                && terrain.GetWorldVoxel(terrain.WorldSpaceToWorldVoxel(t.position - t.up * 0.5f)) != 0, name + " at " + t.position + " up " + t.up);
        }
        Assert.True(Mathf.Abs(prefabs.Cast<Transform>().First(c => c.name.StartsWith("root_boil")).up.y) < 0.1f);
        Assert.Equal(-1f, prefabs.Cast<Transform>().First(c => c.name.StartsWith("waspet_nest")).up.y, 3);
        Assert.True(At("hell_bat").y > 24f && At("spinefish").y < terrain.waterLevel, At("hell_bat") + " " + At("spinefish"));
    }

    // The first hurt is a whole number of the attack's blows: a projectile's or a burst's AreaDamage,
    // the Hell Knight's slash or fire shot, the Vile Shaman's seeking fireball or lightning, a cloud.
    [Theory]
    [InlineData("bones_seed", 0f, 10f)]
    [InlineData("hell_knight_seed", 0f, 20f, 6f)]
    [InlineData("root_boil_seed", 0f, 8f)]
    [InlineData("hell_bat_seed", 5f, 8f)]
    [InlineData("warden_seed", 5f, 10f)]
    [InlineData("vile_shaman_seed", 5f, 12f, 10f)]
    [InlineData("noxious_wisp_seed", 5f, 3f)]
    public void AnEnemySeesThePlayerComesAndHurtsIt(string seed, float up, params float[] blows)
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        Spawn(seed, new Vector3(8.5f, 20.5f + up, 22.5f));
        float health = Health;
        for (int i = 0; i < 400 && Health == health; i++) Tenth();
        float hurt = health - Health;
        Assert.Contains(blows, b => hurt > 0f && Mathf.Abs(hurt / b - Mathf.Round(hurt / b)) < 0.001f);
        Assert.Empty(EngineHost.exceptions);
    }

    // The nest's seed hangs it from a roof, turned over; its waspets come out below it, fly at the player
    // and burst on it.
    [Fact]
    public void AWaspetNestHungFromACeilingLetsOutWaspetsThatStingThePlayer()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        Set(0, 30, 0, 31, 31, 31, Vox.mat.GRANITE);
        var seed = (GameObject)Object.Instantiate(Resources.Load<GameObject>("terrain_prefabs/actors/waspet_seed"), Vector3.zero, Quaternion.identity);
        seed.transform.parent = GameObject.Find("/PREFABS").transform;
        float health = Health;
        for (int i = 0; i < 400 && Health == health; i++) Type("wait 0.1");
        Assert.Equal(-1f, Find<WaspetNestAI>().transform.up.y, 3);
        Assert.True(health - Health > 0f && (health - Health) % 15f == 0f, "hurt " + (health - Health));
        Assert.Empty(EngineHost.exceptions);
    }

    [Theory]
    [InlineData("spinefish_seed", 10f)]
    [InlineData("dark_spikes_seeder", 25f)]
    [InlineData("dark_rose_bush_prefab", 5f)]
    public void TheSpinefishAndTheHazardsHurtThePlayerThatComesNear(string seed, float hurt)
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        Transform body = player.fpsMovement.transform;
        if (seed == "spinefish_seed")
        {
            // a pond under the water line, the player on a rock in it with its head above the water; the
            // rock a voxel wide, so the fish (which bites within 2 of the player) can swim close enough.
            // The pond is walled in the chunk and small, so that a patrol (to a point up to 25 away) ends
            // at its edge within the 20 round it that the fish sees, and soon
            Set(2, 3, 2, 15, 19, 19, Vox.mat.AIR);
            Set(8, 3, 8, 8, 8, 8, Vox.mat.GRANITE);
            body.position = new Vector3(8.5f, 10f, 8.5f);
            Spawn(seed, new Vector3(8.5f, 5.5f, 16.5f));
        }
        else if (seed == "dark_spikes_seeder")
        {
            // spikes under a roof, the player below them
            Set(0, 30, 0, 31, 31, 31, Vox.mat.GRANITE);
            Spawn(seed, new Vector3(8.5f, 29.5f, 8.5f));
        }
        else
        {
            // the player walks into the roses
            var bush = (GameObject)Object.Instantiate(Resources.Load<GameObject>("terrain_prefabs/actors/" + seed), new Vector3(16.5f, 20f, 16.5f), Quaternion.identity);
            bush.transform.parent = GameObject.Find("/PREFABS").transform;
            Type("wait 0.5");
            Vector3 rose = bush.transform.Cast<Transform>().Where(t => t.name.StartsWith("dark_rose"))
                .OrderBy(t => (t.position - bush.transform.position).sqrMagnitude).Last().position;
            body.position = new Vector3(rose.x, 21f, rose.z);
        }
        // the first hurt is the bite, the falling spike's blast or the prick, as each is set
        float health = Health;
        for (int i = 0; i < 400 && Health == health; i++) Tenth();
        Assert.Equal(health - hurt, Health);
        Assert.Empty(EngineHost.exceptions);
    }

    // Each dies as its Die state runs it, counted as killed or not, and its body goes after its time.
    [Theory]
    [InlineData("bones_seed", 0f, 1, 10f)]
    [InlineData("hell_knight_seed", 0f, 1, 10f)]
    [InlineData("root_boil_seed", 0f, 0, 6f)]
    [InlineData("hell_bat_seed", 5f, 1, 10f)]
    [InlineData("warden_seed", 5f, 1, 10f)]
    [InlineData("vile_shaman_seed", 5f, 1, 20f)]
    [InlineData("noxious_wisp_seed", 5f, 0, 7f)]
    public void AnEnemyKilledDiesAndIsRemovedAfterItsTime(string seed, float up, int counted, float removed)
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        GameObject enemy = Spawn(seed, new Vector3(8.5f, 20.5f + up, 28.5f));
        Type("wait 0.5");
        DamageManager.instance.DamageEnemies(enemy.GetComponentInChildren<AITarget>().targetTransform.position, new Damage(500f, DamageType.ENERGY), 1f, false);
        Type("wait " + (removed - 1f));
        Assert.True(enemy);
        Assert.Equal(counted, ArgonMain.instance.enemiesKilled);
        Type("wait 1.5");
        Assert.False(enemy);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AWaspetBurstingOnThePlayerDropsNoLootButOneKilledDoes()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        Transform active = ObjectPool.instance.activeGrp.transform;
        GameObject burst = Prefab("waspet_seed").GetComponentInChildren<WaspetNestAI>().waspetPrefab;
        var waspet = (GameObject)Object.Instantiate(burst, new Vector3(8.5f, 24f, 20.5f), Quaternion.identity);
        float health = Health;
        for (int i = 0; i < 100 && waspet; i++) Type("wait 0.1");
        Assert.True(Health < health);
        Assert.Equal(0, active.childCount);

        waspet = (GameObject)Object.Instantiate(burst, new Vector3(8.5f, 24f, 28.5f), Quaternion.identity);
        Type("wait 0.5");
        DamageManager.instance.DamageEnemies(waspet.GetComponentInChildren<WaspetAI>().transform.position, new Damage(20f, DamageType.FIRE), 2f, false);
        Type("wait 1");
        Assert.True(active.Cast<Transform>().Count(t => t.name.StartsWith("spirit_dust")) > 0);
    }

    [Fact]
    public void ATeleportClearsTheEnemiesRoundItsGoal()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        GameObject near = Spawn("bones_seed", new Vector3(4.5f, 20.5f, 4.5f)), far = Spawn("hell_bat_seed", new Vector3(30.5f, 40f, 30.5f));
        Type("wait 0.5");
        Find<PlayerTeleporter>().TeleportPlayer(new GameObject("goal") { transform = { position = new Vector3(2.5f, 21f, 2.5f) } }.transform);
        Type("wait 0.1");
        Assert.False(near);
        Assert.True(far);
    }

    [Fact]
    public void BonesDoesNotSeeThroughAWallAndThrowsOnlyFromItsAttackClip()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        Set(0, 20, 14, 31, 30, 15, Vox.mat.GRANITE);
        GameObject bones = Spawn("bones_seed", new Vector3(8.5f, 20.5f, 22.5f));
        var ai = bones.GetComponentInChildren<BonesAI>();
        Type("wait 4");
        Assert.Null(ai.current_target);
        Assert.Equal(100f, Health);

        // nor through a collider on the ship's layer (as the ship's hull is) in the wall's place
        Set(0, 20, 14, 31, 30, 15, Vox.mat.AIR);
        var hull = new GameObject("Hull");
        hull.layer = LayerMask.NameToLayer("Ship");
        hull.transform.position = new Vector3(16f, 25f, 15f);
        hull.AddComponent<BoxCollider>().size = new Vector3(32f, 10f, 2f);
        Type("wait 4");
        Assert.Null(ai.current_target);

        // the wall gone it sees the player (brought within its all-round sight, wherever it wandered) and
        // attacks; without its clip's event no shot leaves it
        Object.Destroy(hull);
        Vector3 near = Vector3.MoveTowards(ai.transform.position, new Vector3(16f, ai.transform.position.y, 16f), 5f);
        player.transform.position = new Vector3(near.x, 21f, near.z);
        ai.animator.GetComponent<AIEvents>().triggerProjectile.persistentCalls.Clear();
        Type("wait 4");
        Assert.NotNull(ai.current_target);
        Assert.DoesNotContain(Object.FindObjectsOfType<BaseProjectile>(), b => b.fired);
    }

    [Fact]
    public void ThePlayersZapsKillAnEnemyThatDropsItsLootAndIsRemoved()
    {
        Level(new Vector3(8.5f, 20f, 8.5f), ("zap_level", 1), ("MANA", 400));
        GameObject bones = Spawn("bones_seed", new Vector3(8.5f, 20.5f, 18.5f));
        var ai = bones.GetComponentInChildren<BonesAI>();
        Damageable damageable = ai.GetComponent<Damageable>();
        // the wand ready with Zap, the mana full as the ship's furnace leaves it (Zap takes 200)
        player.wandManager.StartCoroutine(player.wandManager.SelectSpellAtStartUp());
        Type("wait 1", "key Alpha2", "wait 1");
        player.FillAllManaBars();
        // a zap (30) at it, aimed at it by the wand, fells it
        for (int i = 0; i < 10 && damageable.hitPoints > 0f; i++) Type("key Mouse0", "wait 1");
        Assert.True(damageable.hitPoints <= 0f);
        Type("wait 1");
        Assert.Equal(1, ArgonMain.instance.enemiesKilled);
        Assert.False(ai.GetComponent<AITarget>().targetActive || ai.vision.enabled || ai.animator.enabled);
        Assert.Equal(LayerMask.NameToLayer("Ragdolls"), bones.transform.Find("body/model/ribs").gameObject.layer);
        // the spirit dust of its loot bundle, thrown from where it fell
        Assert.InRange(GameObject.Find("/ObjectPool/active").transform.Cast<Transform>().Count(t => t.name.StartsWith("spirit_dust")), 2, 3);
        Type("wait 10");
        Assert.False(bones);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AtNightTheGhastsComeWithAWarningHuntThePlayerAndGoAtDay()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        EnemyManager.instance.TerrainDone();
        GhastAI[] ghasts = EnemyManager.instance.GetComponentsInChildren<GhastAI>(true);
        Assert.Equal(18, ghasts.Length);
        Assert.DoesNotContain(ghasts, g => g.isActiveAndEnabled);

        TimeOfDay.instance.timeOfDay = 0.6f;
        Type("wait 7");
        Assert.All(ghasts, g => Assert.True(g.isActiveAndEnabled));
        Assert.Contains(ghasts, g => g.transform.position.y > 100f);
        Assert.Contains("You feel a cold presence on the island.", string.Join("\n", EngineHost.Describe()));

        // they come down from their height to the player on the ground, and one breathes on it
        for (int i = 0; i < 1200 && !ghasts.Any(g => g.breathAttackTarget.activeSelf); i++) Type("wait 0.1");
        float health = Health;
        Type("wait 1.5");
        Assert.True(Health < health);

        TimeOfDay.instance.timeOfDay = 0.2f;
        Type("wait 11");
        Assert.DoesNotContain(ghasts, g => g.isActiveAndEnabled);
        Assert.Empty(EngineHost.exceptions);
    }
}
