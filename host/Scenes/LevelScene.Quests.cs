// The level scene's part for the quests, which BuildLevel adds last: the landmarks' voxel models,
// QuestManager with its log lines and the next quest on the HUD and the seeders that each quest
// spawns (host/Prefabs/QuestPrefabs.cs), and the boss arena's shield.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds every quest object on fresh GameObjects, so calling it twice in one scene would leave
    /// two QuestManager and two QuestShield objects.
    /// </summary>
    static partial void BuildLevelQuests()
    {
        QuestPrefabs.RegisterLandmarkModels();
        // GameObject.Find with a leading slash only matches a root object; if no root ArgonMain
        // exists, Find gives null and the GetComponent call throws.
        var main = GameObject.Find("/ArgonMain").GetComponent<ArgonMain>();

        var quests = new GameObject("QuestManager").AddComponent<QuestManager>();
        var log = UI("QuestLog", main.hudPanel.transform);
        quests.mainTransform = log.transform;
        // Four HUD lines, named Quest1 to Quest4, all start with empty text; DescribeQuests reads
        // an empty first line as no quest being shown.
        quests.logs = new TMPro.TextMeshProUGUI[4];
        for (int i = 0; i < quests.logs.Length; i++) quests.logs[i] = Label("Quest" + (i + 1), log.transform, "");
        quests.nextQuestText = Label("NextQuest", main.hudPanel.transform, "");
        // A single pulse: the value rises from 0 to 1 by time 0.25 and falls back to 0 at 0.5.
        quests.animateText = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f));
        quests.levelDoneClip = EngineHost.Clip("sounds/quests/level_done", 3f); // art
        quests.newQuestClip = EngineHost.Clip("sounds/quests/new_quest", 1f); // art
        quests.questDoneClip = EngineHost.Clip("sounds/quests/quest_done", 1f); // art
        quests.questIcon = Resources.Load<Sprite>("ui/hud/quest_icon"); // art

        // One summon circle object is shared by three seeders: the summon circle, the slag summon
        // and the Gasping Burrows summon.
        GameObject circle = QuestPrefabs.SummonCircle();
        // The last Seeder argument is 0, 1 or 2 here; the meditation seeder leaves it out, so it
        // gets Seeder's default.
        quests.demonPortalSeeder = QuestPrefabs.Seeder("demon_portal_seeder", QuestPrefabs.DemonPortal(), VoxelLandmark.QUEST_LANDMARK, 0);
        quests.summonCircleSeeder = QuestPrefabs.Seeder("summon_circle_seeder", circle, VoxelLandmark.SPIRIT_TREE, 2);
        quests.meditationSeeder = QuestPrefabs.Seeder("meditation_seeder", QuestPrefabs.Meditation(), VoxelLandmark.SPIRIT_TREE);
        // A quest item pairs its QuestCollectables entry with the matching Collectables entry and
        // the name used for it.
        quests.silkenWebSeeder = QuestPrefabs.Seeder("silken_web_seeder", QuestPrefabs.QuestItem(
            QuestCollectable.QuestCollectables.SILKEN_WEB, Collectables.SILKEN_WEB, "the Silken Web"), VoxelLandmark.QUEST_LANDMARK, 0);
        quests.horiksCrownSeeder = QuestPrefabs.Seeder("horiks_crown_seeder", QuestPrefabs.QuestItem(
            QuestCollectable.QuestCollectables.HORIKS_CROWN, Collectables.HORIKS_CROWN, "Horik's Crown"), VoxelLandmark.QUEST_LANDMARK, 0);
        quests.slagSummonSeeder = QuestPrefabs.Seeder("slag_summon_seeder", circle, VoxelLandmark.QUEST_LANDMARK, 0);
        quests.putridBileSeeder = QuestPrefabs.Seeder("putrid_bile_seeder", QuestPrefabs.QuestItem(
            QuestCollectable.QuestCollectables.PUTRID_BILE, Collectables.PUTRID_BILE, "the Putrid Bile"), VoxelLandmark.SPIRIT_TREE, 0);
        quests.goldenShacklesSeeder = QuestPrefabs.Seeder("golden_shackles_seeder", QuestPrefabs.QuestItem(
            QuestCollectable.QuestCollectables.GOLDEN_SHACKLES, Collectables.GOLDEN_SHACKLES, "the Golden Shackles"), VoxelLandmark.QUEST_LANDMARK, 0);
        quests.gaspingBurrowsSummonCircleSeeder = QuestPrefabs.Seeder("burrows_summon_seeder", circle, VoxelLandmark.BOSS_SPAWN, 0);
        quests.tormentedSoulSeeder = QuestPrefabs.Seeder("tormented_soul_seeder", QuestPrefabs.TormentedSoul(), VoxelLandmark.BOSS_SPAWN, 1);

        // The arena: its walls and roof are boxes on this object, on the quest shields' layer.
        var shield = new GameObject("QuestShield").AddComponent<ShieldManager>();
        // NameToLayer gives -1 when the project defines no "Quest Shields" layer, and Unity
        // rejects -1 as a layer.
        shield.gameObject.layer = LayerMask.NameToLayer("Quest Shields");
        var mesh = new GameObject("ShieldMesh");
        // With worldPositionStays false, the mesh keeps an identity local transform under the
        // shield.
        mesh.transform.SetParent(shield.transform, false);
        mesh.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/quest_shield"); // art
        // The mesh and the frame both start inactive, so the arena shows nothing when the level is
        // built.
        mesh.SetActive(false);
        shield.shieldMesh = mesh;
        shield.frame = new GameObject("Frame").transform;
        shield.frame.SetParent(shield.transform, false);
        shield.frame.gameObject.SetActive(false);
        // The listener is the root Main Camera; if it is missing, Find gives null and reading
        // .transform throws.
        shield.listener = GameObject.Find("/Main Camera").transform;
        shield.startClip = EngineHost.Clip("sounds/quests/shield_start", 3f); // art
        shield.loopClip = EngineHost.Clip("sounds/quests/shield_loop", 6f); // art
    }

    // The current quest (the log's lines and the next quest are HUD texts) and the arena's shield.
    static partial void DescribeQuests(List<string> lines)
    {
        QuestManager quests = QuestManager.instance;
        // Returns without a line when there is no QuestManager or its first log line is empty;
        // logs[0] exists because BuildLevelQuests always makes four lines.
        if (quests == null || quests.logs[0].text == "") return;
        // For example, with the shield on this adds "quest: " followed by CurrentQuest() and ";
        // arena shield up".
        lines.Add("quest: " + quests.CurrentQuest() + (ShieldManager.instance != null && ShieldManager.instance.on ? "; arena shield up" : ""));
    }
}
