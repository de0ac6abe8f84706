using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The bosses in the level scene, on a world of 3 x 3 chunks (6 x 6 where a spirit tree's towers need the
/// room): the save set to the boss's biome as the
/// level select sets it, the chain taken to the summoning circle, the boss summoned with E; it fights
/// the player, takes the damage that the spells deal through DamageManager, dies and completes its quest.
public class BossTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;
    int along;

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    static QuestManager Quests { get { return QuestManager.instance; } }

    float Health { get { return player.damageable.hitPoints; } }

    // A new game's save set to the biome, the level loaded to its last chunk, the player put in at the
    // world's corner, the HUD up and the player fed.
    void Level(BiomeEnum biome, bool sideQuest = false, params (string key, int value)[] keys)
    {
        Scenes.levelChunksAlong = along = biome == BiomeEnum.FLORID_PEAKS || biome == BiomeEnum.GOLDEN_WASTE ? 6 : 3;
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        save.SetInt("current_level_biome", (int)biome);
        save.SetAsBool("current_level_sidequest", sideQuest);
        foreach (var (key, value) in keys) save.SetInt(key, value);
        save.SaveCurrentGame();
        EngineHost.LoadScene("level");
        terrain = TerrainManager.instance;
        var start = Find<LevelStartingOnShip>();
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 5000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        ClearSeeds();
        Object.Destroy(start);
        var root = (GameObject)Object.Instantiate(start.playerPrefab, new Vector3(1.5f, Top(terrain, 1, 1) + 1f, 1.5f), Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        player.fpsMovement.body.isKinematic = true;
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        Type("wait 0.1");
        ArgonMain.instance.hudPanel.SetActive(true);
        Type("wait 2.5");
        // fed, so that its hunger (10 every 20 s) is not the first hurt that a test awaits
        player.EatItem(player.inventory.GetResource(Collectables.RYE));
    }

    // A spot a distance from a point toward the middle of the world, and up.
    Vector3 Inward(Vector3 at, float distance, float up = 0f)
    {
        Vector3 toMiddle = new Vector3(along * 16f - at.x, 0f, along * 16f - at.z).normalized;
        return at + toMiddle * distance + Vector3.up * up;
    }

    // A spot a distance from a boss, and up: toward the middle of the world or, where the ground stands
    // between, the first heading round from there that the boss's eye sees; in the middle of its voxel at the
    // voxel's foot, where Pillar puts the player's feet (a line to the spot beside it may graze the ground).
    Vector3 InSight(Component boss, float distance, float up)
    {
        Vector3 eye = boss.GetComponent<AIVision>().eyeLocation.position, inward = Inward(boss.transform.position, distance, up) - boss.transform.position;
        for (int i = 0; i < 16; i++)
        {
            Vector3 at = boss.transform.position + Quaternion.Euler(0f, 22.5f * i, 0f) * inward;
            at = new Vector3((int)at.x + 0.5f, (int)at.y, (int)at.z + 0.5f);
            if (at.x > 1f && at.x < along * 32f - 1f && at.z > 1f && at.z < along * 32f - 1f && !terrain.RayCast(eye, (at - eye).normalized, (at - eye).magnitude, out _)) return at;
        }
        return boss.transform.position + inward;
    }

    // Puts the player's feet on a pillar raised from the ground under a spot.
    void Pillar(Vector3 at)
    {
        int x = (int)at.x, z = (int)at.z, ground = (int)at.y - 1;
        while (ground > 0 && Raw(terrain, new radium.IntVec3(x, ground, z)) == 0) ground--;
        for (int y = ground + 1; y < (int)at.y; y++) terrain.EditTerrain(new radium.IntVec3(x, y, z), (byte)Vox.mat.SLAG);
        player.fpsMovement.transform.position = new Vector3(x + 0.5f, (int)at.y, z + 0.5f);
    }

    // The chain from the circle's quest: the circle found and the boss summoned standing in it with E, up the
    // stair of the landmark's tower under it (QuestPrefabs) as a player climbs it: the tree's tower under its
    // third key point, the slag's platform, the stump to its rim.
    GameObject Summon(Quest findCircle, string boss)
    {
        if (Quests.CurrentQuest() != findCircle) Quests.AddNewQuest(findCircle);
        Type("wait 0.5");
        var circle = Find<SummonCircle>();
        Vector3 at = circle.transform.position;
        if (terrain.biome == BiomeEnum.GASPING_BURROWS)
        {
            LandmarkVoxelAssetSet stump = terrain.currentBiome.assets.GetLandmark(VoxelLandmark.BOSS_SPAWN);
            Climb(player, stump.location + stump.offset, 25, 16, 0, terrain.WorldVoxelToWorldSpace(stump.location + new radium.IntVec3(-18, 216, -18)), at);
        }
        else if (terrain.biome == BiomeEnum.MOTTLED_SLAG) Climb(player, terrain.currentBiome.assets.GetLandmark(VoxelLandmark.QUEST_LANDMARK).location, 4, 24, 0, at);
        else Climb(player, terrain.currentBiome.assets.GetLandmark(VoxelLandmark.SPIRIT_TREE).location + new radium.IntVec3(26, 0, -20), 4, 18, 0, at);
        player.mouseLook.ForceFaceDirection(at - player.fpsCamTransform.position);
        Type("wait 2", "key E", "wait 0.5");
        return Object.FindObjectsOfType<Transform>().Single(t => t.name == QuestPrefabs.BossPath + boss + "(Clone)").gameObject;
    }

    // A spell's hit: damage through DamageManager round the body, as the player's spells deal it.
    static void Hit(Component body, float amount)
    {
        DamageManager.instance.DamageEnemies(body.transform.position + Vector3.up, new Damage(amount, DamageType.FIRE), 3f, false);
    }

    static bool Pooled(string name) { return ObjectPool.instance.activeGrp.GetComponentsInChildren<Transform>().Any(t => t.name.Contains(name)); }

    [Fact]
    public void HorikIsSummonedFightsBehindItsShieldDiesAndDropsTheSwitch()
    {
        Level(BiomeEnum.GOLDEN_WASTE);
        GameObject horik = Summon(Quest.FIND_WASTE_TREE, "horik");
        Assert.Equal(Quest.KILL_HORIK, Quests.CurrentQuest());
        var ai = horik.GetComponentInChildren<HorikAI>();
        var damageable = ai.GetComponent<Damageable>();
        float health = Health;
        // more than 3 over the ground, where its fire rain (for a target within 3 of the ground) does not
        // come with the fireball; 6 over Horik, above the bumps of the ground between them and out of reach
        // of the loot that it sprays when it dies
        Vector3 at = InSight(ai, 6f, 6f);
        player.fpsMovement.transform.position = new Vector3(at.x, Mathf.Max(at.y, terrain.GetGroundHeight(at) + 4f), at.z);

        // shielded while it eyes the player, it takes no hit; then it attacks: the doom wall comes down
        // from the shield's top and its seeking fireball hurts the player by the shot's damage. The time
        // holds a dodge that takes it out of sight and its patrol back to where it saw the player.
        bool blocked = false, wall = false;
        for (int i = 0; i < 200 && Health == health; i++)
        {
            Type("wait 0.1");
            if (ai.boxShield.on)
            {
                Hit(ai, 50f);
                blocked |= damageable.hitPoints == 500f;
            }
            wall |= ai.doomWall.wallTransform.gameObject.activeSelf;
        }
        Assert.True(blocked && wall);
        Assert.Equal(health - 12f, Health);

        // unshielded it takes the hits; it dies, completes its quest and drops the charred switch
        for (int i = 0; i < 200 && damageable.hitPoints > 0f; i++)
        {
            if (!ai.boxShield.on) Hit(ai, 60f);
            Type("wait 0.1");
        }
        Assert.True(damageable.hitPoints <= 0f);
        Type("wait 3.5");
        Assert.Equal(Quest.GET_TOP_HORIKS_TREE, Quests.CurrentQuest());
        Assert.Contains("Quest Complete: Destroyed Horik!", Screen());
        Assert.True(Pooled("charred_switch"));
        Assert.False(ai.doomWall.wallTransform.gameObject.activeSelf);
        Assert.Equal(1, ArgonMain.instance.enemiesKilled);
        Assert.True(EngineHost.exceptions.Count == 0, "pl " + player.transform.position + " " + player.fpsMovement.transform.position + " horik " + ai.transform.position + " " + Health);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ASummonedBossIsNotSwitchedOffWithItsChunkWhileThePlayerIsAway()
    {
        Level(BiomeEnum.GOLDEN_WASTE);
        GameObject horik = Summon(Quest.FIND_WASTE_TREE, "horik");
        var ai = horik.GetComponentInChildren<HorikAI>();
        Vector3 at = InSight(ai, 6f, 0f);
        player.fpsMovement.transform.position = new Vector3(at.x, Mathf.Max(at.y, terrain.GetGroundHeight(at) + 4f), at.z);
        Until(() => ai.doomWall.wallTransform.gameObject.activeSelf, 30f);

        // the player far off over the sea, past where the chunks switch their prefabs off: the boss fights on,
        // and its doom wall comes down to the ground and goes
        player.fpsMovement.transform.position += new Vector3(-400f, 0f, 0f);
        Type("wait 31");
        Assert.True(horik.activeInHierarchy);
        Assert.False(ai.doomWall.wallTransform.gameObject.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void BloatLashesWithTentaclesSpitsTetheredPoppersAndDies()
    {
        Level(BiomeEnum.MOTTLED_SLAG, false, ("zap_level", 1), ("MANA", 400));
        GameObject bloat = Summon(Quest.FIND_SLAG_TREE, "bloat");
        Assert.Equal(Quest.KILL_BLOAT, Quests.CurrentQuest());
        var ai = bloat.GetComponentInChildren<BloatAI>();
        Pillar(InSight(ai, 6f, -6f));

        // it spits a popper from the pool, tethered to it, that shoots acid; its tentacles rise round the player
        // (who has the health to stand them a while)
        player.damageable.maxHitPoints = player.damageable.hitPoints = 1000f;
        float health = Health;
        for (int i = 0; i < 100 && (EnemyManager.instance.poppers.Count == 0 || Health == health); i++) Type("wait 0.1");
        PopperAI popper = EnemyManager.instance.poppers[0];
        Assert.Equal(ai.transform, popper.tetherTransform);
        // the popper's acid shot or a tentacle's lash
        Assert.Contains(health - Health, new[] { 6f, 20f, 26f });
        for (int i = 0; i < 50 && ai.vineAttackA.activeVines + ai.vineAttackB.activeVines == 0; i++) Type("wait 0.1");
        Assert.True(ai.vineAttackA.activeVines + ai.vineAttackB.activeVines > 0);

        // a zap (30) from the wand, turned to the popper from just over it (so that no other popper, the
        // Bloat or the ground stands in the line) and cast when the wand's aim holds it, fells it and it
        // leaves the registry; a zap that the popper flew out of before its damage came is cast again
        player.wandManager.StartCoroutine(player.wandManager.SelectSpellAtStartUp());
        Type("wait 0.5", "key Alpha2", "wait 0.5");
        var popperHealth = popper.GetComponent<Damageable>();
        BaseSpell zap = Object.FindObjectOfType<ZapSpell>().spell;
        for (int i = 0; i < 300 && popperHealth.hitPoints > 0f; i++)
        {
            player.fpsMovement.transform.position = popper.transform.position + Vector3.up * 3f;
            player.FillAllManaBars();
            player.mouseLook.ForceFaceDirection(popper.transform.position - player.fpsCamTransform.position);
            Type(zap.isReady && zap.aimTargetObj == popper.GetComponent<AITarget>().targetTransform ? "key Mouse0" : "wait 0.1");
        }
        Type("wait 0.1");
        Assert.DoesNotContain(popper, EnemyManager.instance.poppers);

        // Bloat dies of the spells and completes its quest
        var damageable = ai.GetComponent<Damageable>();
        for (int i = 0; i < 4; i++) Hit(ai, 100f);
        Type("wait 0.1");
        Assert.True(damageable.hitPoints <= 0f);
        Type("wait 3.5");
        Assert.Equal(Quest.GET_TOP_BLOAT_TREE, Quests.CurrentQuest());
        Type("wait 7");
        Assert.False(bloat);
        Assert.Empty(EngineHost.exceptions);
    }

    // Waits up to a time for a condition.
    static void Until(System.Func<bool> done, float seconds = 10f)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.1f) Tenth();
        Assert.True(done());
    }

    [Fact]
    public void TheSilkenMotherBitesSpitsBatsAndAcidItsNestSeedsTicksThatLeapAndBurst()
    {
        Level(BiomeEnum.FLORID_PEAKS);
        GameObject boss = Summon(Quest.FIND_PEAK_TREE, "silken_mother");
        Assert.Equal(Quest.KILL_SILKEN_MOTHER, Quests.CurrentQuest());
        var ai = boss.GetComponentInChildren<SilkenMotherAI>();
        // the player kept a distance from her toward the world's middle, and she alerted by a spell's
        // light hit, so that neither a hill hides it from her nor her walk takes it out of an attack's range
        System.Func<float, bool> keep = distance =>
        {
            player.fpsMovement.transform.position = Inward(ai.transform.position, distance);
            ai.GetComponent<Damageable>().AddDamage(0.1f, DamageType.FIRE);
            return false;
        };
        // after the bite, the player's health kept up, so that the ticks' bursts, the bats and the acid do
        // not kill it
        System.Func<bool> alive = () => { player.damageable.hitPoints = 100f; return false; };

        // close by, it bites
        float health = Health;
        Until(() => keep(6f) || Health < health);
        Assert.Equal(health - 30f, Health);

        // the nest on the tree let out its ticks (those burst so far counted as killed); the one farthest
        // from her, alerted by a hit, leaps at the player and bursts, and the spells kill the others
        Until(() => alive() || !Find<DarkNest>());
        DarkTickAI[] ticks = Object.FindObjectsOfType<DarkTickAI>().Where(t => !t.explosion.activeSelf).ToArray();
        Assert.InRange(ticks.Length + ArgonMain.instance.enemiesKilled, 10, 14);
        DarkTickAI tick = ticks.OrderBy(t => (t.transform.position - ai.transform.position).sqrMagnitude).Last();
        player.fpsMovement.transform.position = tick.transform.position + (tick.transform.position - ai.transform.position).normalized * 4f + Vector3.up;
        DamageManager.instance.DamageEnemies(tick.transform.position, new Damage(0.1f, DamageType.FIRE), 0.5f, false);
        Until(() => alive() || tick.explosion.activeSelf);
        foreach (DarkTickAI other in ticks.Where(t => t && !t.explosion.activeSelf)) Hit(other, 10f);

        // farther off (15 to 40), it spits a swarm of bats (which go for the player, one alerted by a hit),
        // then acid from its clip's event
        Until(() => alive() || keep(20f) || ai.lastSpawnedSwarm != null);
        HellBatAI[] bats = ai.lastSpawnedSwarm.GetComponentsInChildren<HellBatAI>();
        Assert.Equal(3, bats.Length);
        // the hit a tenth after they came out: a Damageable takes none before its Start, which the bats
        // that came out in the tenth's last frame have not run yet
        Tenth();
        DamageManager.instance.DamageEnemies(bats[0].transform.position, new Damage(0.1f, DamageType.FIRE), 0.5f, false);
        Until(() => alive() || keep(20f) || Scenes.Describe().Any(l => l.StartsWith("enemy: hell_bat") && l.EndsWith(" attack")));
        Until(() => alive() || keep(20f) || Pooled("acidball"));

        // the spells kill a bat and the mother, whose death completes her quest
        Hit(bats[0], 30f);
        for (int i = 0; i < 5; i++) Hit(ai, 100f);
        Type("wait 3.5");
        Assert.False(bats[0].GetComponent<AITarget>().targetActive);
        Assert.Equal(Quest.GET_TOP_MOTHERS_TREE, Quests.CurrentQuest());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ThePrimeTormentsEyesDieInTheirShieldsOrderItDropsEggsThatHatchPoppersAndItsDeathEndsTheChain()
    {
        Level(BiomeEnum.GASPING_BURROWS);
        GameObject boss = Summon(Quest.SCALE_THE_GREAT_STUMP, "prime_torment");
        Assert.Equal(Quest.KILL_THE_PRIME_TORMENT, Quests.CurrentQuest());
        var ai = boss.GetComponentInChildren<PrimeTormentAI>();
        Pillar(Inward(ai.transform.position, 8f, -4f));

        System.Action<int, float> hit = (e, amount) => DamageManager.instance.DamageEnemies(ai.eyes[e].damageable.transform.position, new Damage(amount, DamageType.FIRE), 0.5f, false);
        // the spells' hits on its top eye keep it alerted (seeing the player through its hall's walls), and
        // the player keeps its health up
        System.Func<bool> fight = () => { hit(0, 0.1f); player.damageable.hitPoints = 100f; return false; };

        // its lower mouth drops an egg that hatches a popper tethered to it; the doom wall comes down
        Until(() => fight() || EnemyManager.instance.poppers.Count > 0, 30f);
        Assert.Equal(ai.transform, EnemyManager.instance.poppers[0].tetherTransform);
        Until(() => fight() || ai.doomWall.wallTransform.gameObject.activeSelf, 30f);

        // the left and bottom eyes are shielded until the one before them is out: top, left, bottom
        hit(2, 500f);
        hit(1, 500f);
        Type("wait 0.1");
        Assert.True(ai.eyes[1].damageable.hitPoints == 500f && ai.eyes[2].damageable.hitPoints == 500f);
        hit(0, 500f);
        Type("wait 0.1");
        Assert.True(ai.eyes[0].dead && ai.eyes[0].destroyedGeo.activeSelf);
        hit(2, 500f);
        hit(1, 500f);
        Type("wait 0.1");
        Assert.Equal(500, ai.GetTotalHitPointsLeft());
        Assert.True(ai.eyes[1].dead);
        hit(2, 500f);
        Type("wait 4.7");
        Assert.Contains("DEEPROOT_SAVIOR", Screen());
        Assert.DoesNotContain("HARDCORE", Screen());
        Type("wait 3.5");
        Assert.Equal(Quest.RELEASE_TORMENTED_SOULS, Quests.CurrentQuest());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheDemonPortalsWildSkullsCastFireballsAndChargeToBurstAtLowHealth()
    {
        Level(BiomeEnum.FLORID_VALE, true);
        Assert.Equal(Quest.FIND_DEMON_PORTAL, Quests.CurrentQuest());
        WildSkullAI[] skulls = Object.FindObjectsOfType<WildSkullAI>();
        Assert.Equal(6, skulls.Length);
        // the one nearest the world's middle (the spiral may reach past its edge)
        WildSkullAI skull = skulls.OrderBy(s => new Vector2(s.transform.position.x - 48f, s.transform.position.z - 48f).magnitude).First();
        Pillar(InSight(skull, 8f, -2f));

        // it casts a little fireball from its attack clip (2 to 5 s apart, and a shot may miss: awaited for
        // as long as the player's hunger, which first hurts it 20 s after it came in, leaves); a spell's light
        // hit alerts it whenever it has no target, as its swoop may take it where the ground hides the player
        float health = Health;
        Until(() =>
        {
            if (skull.currentTarget == null && skull.vision.timeSinceDamaged > skull.vision.alertTime) skull.damageable.AddDamage(0.1f, DamageType.FIRE);
            return Health < health;
        }, 15f);
        Assert.Equal(health - 5f, Health);

        // hit down to 10 hit points it charges the player and bursts on it, spraying its loot
        Hit(skull, 20f);
        health = Health;
        Until(() => skull.deathEffect.activeSelf);
        Type("wait 0.2");
        Assert.Equal(health - 20f, Health);
        Assert.True(player.inventory.GetResourceAmount(Collectables.SPIRIT_DUST) > 0 || Pooled("spirit_dust"));

        // another dies of a spell's hit where it is; each is gone after 6 seconds
        Hit(skulls[1], 30f);
        Type("wait 0.1");
        Assert.True(skulls[1].deathEffect.activeSelf);
        Type("wait 6");
        Assert.False(skull);
        Assert.False(skulls[1]);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheDarkMotherClimbsItsTreeSpitsAcidFromItsClipAndItsDeathBakesItsSkin()
    {
        Level(BiomeEnum.GOLDEN_WASTE);
        Quests.AddNewQuest(Quest.KILL_SILKEN_MOTHER);
        Vector3 tree = terrain.WorldVoxelToWorldSpace(terrain.currentBiome.assets.GetLandmark(VoxelLandmark.SPIRIT_TREE).location);
        var mother = (GameObject)Object.Instantiate(Resources.Load<GameObject>(QuestPrefabs.BossPath + "dark_mother"), tree, Quaternion.identity);
        var ai = mother.GetComponentInChildren<DarkMotherAI>();
        // the player beside the trunk, over the height range on it (35 to 50, in the world) by 15
        player.fpsMovement.transform.position = new Vector3(tree.x + 10f, 65f, tree.z);

        // the spells' light hits keep it alerted, so that it sees the player wherever the ground and the
        // placeholder's trunk stand in the line: it slides up or down the trunk to 15 under the player and spins
        // to face it, and its launcher fires, its attack clip spitting acid at the player
        System.Func<bool> alert = () => { ai.GetComponent<Damageable>().AddDamage(0.1f, DamageType.FIRE); return false; };
        Until(() => alert() || ai.current_target != null && Mathf.Abs(ai.root.position.y - ai.targetHeight) < 5f
            && Mathf.Abs(Mathf.DeltaAngle(ai.cog.localEulerAngles.y, ai.targetSpin)) < 1f, 15f);
        Assert.True(ai.acidLauncher.firing);
        Until(() => alert() || Pooled("acidball"), 5f);

        // killed by the spells, it completes the peaks' boss quest, and when deleted its skin is baked
        DamageManager.instance.DamageEnemies(ai.cog.position, new Damage(300f, DamageType.FIRE), 3f, false);
        Type("wait 2.2");
        Assert.False(ai.mouthLight.enabled);
        Type("wait 3.5");
        Assert.Equal(Quest.GET_TOP_MOTHERS_TREE, Quests.CurrentQuest());
        Type("wait 15");
        Assert.False(mother);
        Assert.NotNull(GameObject.Find("/baked_skin"));
        Assert.Empty(EngineHost.exceptions);
    }
}
