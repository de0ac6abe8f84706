/*
 * Tracks the player's quests as an ordered log. AddNewQuest spawns any seeder prefab a quest
 * needs, appends the quest and pushes its text into the on-screen log. CompleteQuest marks the
 * logged entry done and, through its switch, adds the next quest, so each completion drives the
 * next step of the chain. Every frame, Update checks whether the newest quest is one of the two
 * fuel quests, which complete from inventory or furnace state. Notifications are delayed by
 * coroutines: 2 seconds for completion and island messages, 3 seconds for the new-quest banner.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// One log entry. completed starts false and is set only by CompleteQuest.
/// </summary>
public class LoggedQuest
{
    public Quest quest;
    public bool completed;

    public LoggedQuest(Quest q) {
        quest = q;
    }
}

public class QuestManager : MonoBehaviour
{
    public TextMeshProUGUI[] logs;
    public Transform mainTransform;
    public TextMeshProUGUI nextQuestText;
    public AnimationCurve animateText;

    [Header("Quest Icons and Audio")]
    public AudioClip levelDoneClip;
    public AudioClip newQuestClip;
    public AudioClip questDoneClip;
    public Sprite questIcon;

    [Header("Common Quest Prefabs")]
    public GameObject demonPortalSeeder;
    public GameObject summonCircleSeeder;
    public GameObject meditationSeeder;

    [Header("Florid Peaks Quest Prefabs")]
    public GameObject silkenWebSeeder;

    [Header("Golden Waste Quest Prefabs")]
    public GameObject horiksCrownSeeder;
    public GameObject charredSwitchSeeder;

    [Header("Mottled Slag Quest Prefabs")]
    public GameObject slagSummonSeeder;
    public GameObject putridBileSeeder;

    [Header("Sinking Cliffs Quest Prefabs")]
    public GameObject goldenShacklesSeeder;

    [Header("Gasping Burrows Quest Prefabs")]
    public GameObject gaspingBurrowsSummonCircleSeeder;
    public GameObject tormentedSoulSeeder;

    /// <summary>
    /// This is assigned in Start, not Awake, so other scripts can use it only after this Start has
    /// run.
    /// </summary>
    public static QuestManager instance;
    /// <summary>
    /// Entries are appended and never removed; the newest is last. The same quest can appear more
    /// than once, since FIND_BITUMEN is added after several different steps.
    /// </summary>
    private List<LoggedQuest> loggedQuests;

    // The Lower, the Quieter!
    private float newQuestVol = 1.0f;
    private float questDoneVol = 1.0f;

    // Use this for initialization
    void Start()
    {
        instance = this;
        loggedQuests = new List<LoggedQuest>();
        nextQuestText.text = String.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        TriggerBasicQuests();

    }

    /// <summary>
    /// Only the newest log entry is checked. The method does nothing until a player is registered
    /// and at least one quest is logged.
    /// </summary>
    void TriggerBasicQuests() {
        FPSPlayer p = LocalPlayerRegistry.instance.player;
        if (p == null) {
            return;
        }

        if (loggedQuests.Count <= 0) {
            return;
        }

        LoggedQuest currentQuest = loggedQuests[loggedQuests.Count - 1];

        if (currentQuest.quest == Quest.FIND_BITUMEN) {
            // A furnace that is already lit completes the bitumen step whatever the inventory
            // holds.
            if (Ship.instance.furnaceOn) {
                HUDNotifications.instance.AddMessage("I already fueled my ship.", true);
                instance.CompleteQuest(Quest.FIND_BITUMEN);
            }
            else if (p.inventory.GetResourceAmount(Collectables.BITUMEN) >= RI.COAL_IN_FUEL || p.inventory.GetResourceAmount(Collectables.SHIP_FUEL) >= 1) {
                HUDNotifications.instance.AddMessage("I am ready to fuel my ship!", true);
                instance.CompleteQuest(Quest.FIND_BITUMEN);
            }
        }

        else if (currentQuest.quest == Quest.CRAFT_FUEL) {
            if (Ship.instance.furnaceOn) {
                HUDNotifications.instance.AddMessage("My ship is ready to leave!", true);
                instance.CompleteQuest(Quest.CRAFT_FUEL);
            }
            else if (p.inventory.GetResourceAmount(Collectables.SHIP_FUEL) >= 1) {
                HUDNotifications.instance.AddMessage("I can fuel the Ship now!", true);
                instance.CompleteQuest(Quest.CRAFT_FUEL);
            }
        }
    }

    /// <summary>
    /// Each handled case writes its text to the log; some also spawn and activate a seeder prefab.
    /// An unhandled quest only logs an error and is never added, so a later CompleteQuest for it
    /// reports not found.
    /// </summary>
    public void AddNewQuest(Quest quest) {
        


        switch(quest) {

            // COMMON QUEST 01   
            case Quest.FIND_DEMON_PORTAL:                               
                GameObject.Instantiate(demonPortalSeeder).SetActive(true);
                AddQuestToLog(quest, "Find the Demon Portal.");
                break;

            // COMMON QUEST 02
            case Quest.CLOSE_DEMON_PORTAL:                       
                AddQuestToLog(quest, "Close the Demon Portal.");
                break;

            // COMMON QUEST 03  
            case Quest.FIND_BITUMEN:
                // Both the bitumen step and LEAVE_ISLAND unlock the ship door when they are added.
                ShipDoor.instance.UnlockDoor();
                // The required count is taken from RI.COAL_IN_FUEL, so this text matches the
                // amount TriggerBasicQuests checks.
                AddQuestToLog(quest, "Collect " + RI.COAL_IN_FUEL.ToString() + " Bitumen");
                break;

            // COMMON QUEST 04      
            case Quest.CRAFT_FUEL:
                AddQuestToLog(quest, "Craft a Ship Fuel (Bitumen + Spirit Dust)");
                break;

            // COMMON QUEST 05  
            case Quest.FIND_SPIRIT_TREE:
                GameObject.Instantiate(meditationSeeder).SetActive(true);
                AddQuestToLog(quest, "Find Vita's tree on this island.");
                break;

            // COMMON QUEST 06
            case Quest.MEDITATE_ON_TREE:                                
                AddQuestToLog(quest, "Meditate at the top of Vita's tree.");
                break;

            // COMMON QUEST 07
            case Quest.LEAVE_ISLAND:
                ShipDoor.instance.UnlockDoor();
                AddQuestToLog(quest, "Add fuel to furnace and leave island.");
                break;

            // FLORID PEAKS QUEST 01
            case Quest.FIND_DARK_TEMPLE:                                
                GameObject.Instantiate(silkenWebSeeder).SetActive(true);
                AddQuestToLog(quest, "Find the Silken Castle on this island.");
                break;

            // FLORID PEAKS QUEST 02
            case Quest.GET_SILK_WEB:                                   
                AddQuestToLog(quest, "Get the Silken Web from the castle.");
                break;

            // FLORID PEAKS QUEST 03
            case Quest.FIND_PEAK_TREE:
                // summonCircleSeeder is shared by the Florid Peaks and Golden Waste tree steps.
                GameObject.Instantiate(summonCircleSeeder).SetActive(true);
                AddQuestToLog(quest, "Find the Silken Mother's Spirit Tree.");
                break;

            // FLORID PEAKS QUEST 04
            case Quest.SUMMON_SILKEN_MOTHER:                            
                AddQuestToLog(quest, "Use the Silken Web on the Summon Circle.");
                break;

            // FLORID PEAKS QUEST 05
            case Quest.KILL_SILKEN_MOTHER:                                
                AddQuestToLog(quest, "Destroy the Silken Mother!");
                break;

            // FLORID PEAKS QUEST 06
            case Quest.GET_TOP_MOTHERS_TREE:
                AddQuestToLog(quest, "Meditate at top of Vita's tree.");
                break;

            // GOLDEN WASTES QUEST 01
            case Quest.FIND_HORIKS_TOMB:                                  
                GameObject.Instantiate(horiksCrownSeeder).SetActive(true);
                AddQuestToLog(quest, "Horik's Tomb is somewhere on this island.");
                break;

            // GOLDEN WASTES QUEST 02
            case Quest.GET_HORIKS_CROWN:                                  
                AddQuestToLog(quest, "Get Horik's Crown from within the tomb.");
                break;

            // GOLDEN WASTES QUEST 03
            case Quest.FIND_WASTE_TREE:
                GameObject.Instantiate(summonCircleSeeder).SetActive(true);
                AddQuestToLog(quest, "Find Horik's Spirit Tree.");
                break;

            // GOLDEN WASTES QUEST 04
            case Quest.SUMMON_HORIK:                                  
                AddQuestToLog(quest, "Use Horik's Crown at the Summon Circle.");
                break;

            // GOLDEN WASTES QUEST 05
            case Quest.KILL_HORIK:                                     
                AddQuestToLog(quest, "Destroy Horik!");
                break;

            // GOLDEN WASTES QUEST 06
            case Quest.GET_TOP_HORIKS_TREE:
                AddQuestToLog(quest, "Meditate at the top of Vita's tree.");
                break;

            // MOTTLED SLAG QUEST 01
            case Quest.FIND_MOTTLED_SLAG:                                 
                GameObject.Instantiate(putridBileSeeder).SetActive(true);
                AddQuestToLog(quest, "The Mottled Slag hill is somewhere on this island.");
                break;

            // MOTTLED SLAG QUEST 02
            case Quest.GET_PUTRID_BILE:                                    
                AddQuestToLog(quest, "Get the Putrid Bile from inside The Mottled Slag.");
                break;

            // MOTTLED SLAG QUEST 03
            case Quest.FIND_SLAG_TREE:
                GameObject.Instantiate(slagSummonSeeder).SetActive(true);
                AddQuestToLog(quest, "Find The Bloat's Summon Circle.");
                break;

            // MOTTLED SLAG QUEST 04
            case Quest.SUMMON_BLOAT:                                   
                AddQuestToLog(quest, "Pour the Putrid Bile on the Summon Circle.");
                break;

            // MOTTLED SLAG QUEST 05
            case Quest.KILL_BLOAT:                                     
                AddQuestToLog(quest, "Destroy The Bloat!");
                break;

            // MOTTLED SLAG QUEST 06
            case Quest.GET_TOP_BLOAT_TREE:
                AddQuestToLog(quest, "Meditate at the top of the Slag tree.");
                break;

            // SINKING CLIFFS QUEST 01
            case Quest.FIND_PAZUZU_TREEHOUSE:
                GameObject.Instantiate(goldenShacklesSeeder).SetActive(true);
                AddQuestToLog(quest, "Find Pazuzu's Treehouse.");
                break;

            // SINKING CLIFFS QUEST 02
            case Quest.GET_GOLDEN_SHACKLES:                                
                AddQuestToLog(quest, "Get the Golden Shackles.");
                break;

            // SINKING CLIFFS QUEST 03
            case Quest.FIND_CLIFF_TREE:                                
                // Unlike most "find" steps, this one spawns nothing.
                AddQuestToLog(quest, "Find Pazuzu's Spirit Tree.");
                break;

            // SINKING CLIFFS QUEST 04
            case Quest.GET_TOP_PAZUZU_TREE:
                AddQuestToLog(quest, "Meditate at the top of Vita's tree.");
                break;

            // GASPING BURROWS QUEST 01
            case Quest.SCALE_THE_GREAT_STUMP:
                GameObject.Instantiate(gaspingBurrowsSummonCircleSeeder).SetActive(true);
                AddQuestToLog(quest, "Get to the top of The Great Stump");
                break;

            // GASPING BURROWS QUEST 02
            case Quest.SUMMON_THE_PRIME_TORMENT:
                AddQuestToLog(quest, "Summon The Prime Torment");
                break;

            // GASPING BURROWS QUEST 03
            case Quest.KILL_THE_PRIME_TORMENT:
                AddQuestToLog(quest, "Destroy The Prime Torment!");
                break;

            // GASPING BURROWS QUEST 04
            case Quest.RELEASE_TORMENTED_SOULS:
                AddQuestToLog(quest, "Release The Tormented Souls");
                break;

            default: Debug.LogError("Unhandled quest trying to be added."); break;
        }
    }

    /// <summary>
    /// Completion is looked up by quest value, searching from the oldest entry and stopping at the
    /// first match. A quest that was never logged is reported and ignored. An entry that is already
    /// completed returns silently, so repeated calls do not re-run the switch or add its follow-up
    /// quest twice.
    /// </summary>
    public void CompleteQuest(Quest quest)
    {
        // find completed quest
        LoggedQuest foundQuest = null;
        for (int i = 0; i < loggedQuests.Count; i++)
        {
            if (loggedQuests[i].quest == quest)
            {
                foundQuest = loggedQuests[i];
                break;
            }
        }

        if (foundQuest == null)
        {
            Debug.Log("Completed Quest not found");
            return;
        }
        if (foundQuest.completed) {
            return;
        }
        else
        {
            // This is marked before the switch because the follow-up AddNewQuest makes a new
            // newest entry, and later calls for this quest must find it already done.
            foundQuest.completed = true;
        }

        // complete quest
        switch (foundQuest.quest)
        {
            // COMMON QUEST 01
            case Quest.FIND_DEMON_PORTAL:
                CompleteQuestMessage("Found Demon Portal");
                instance.AddNewQuest(Quest.CLOSE_DEMON_PORTAL);
                break;

            // COMMON QUEST 02
            case Quest.CLOSE_DEMON_PORTAL:
                CompleteQuestMessage("Closed Demon Portal");
                instance.AddNewQuest(Quest.FIND_BITUMEN);
                break;

            // COMMON QUEST 03
            case Quest.FIND_BITUMEN:
                CompleteQuestMessage("Found enough Bitumen to Craft Ship Fuel");
                instance.AddNewQuest(Quest.CRAFT_FUEL);
                break;

            // COMMON QUEST 04
            case Quest.CRAFT_FUEL:
                CompleteQuestMessage("You have enough fuel for the Ship Furnace.");
                instance.AddNewQuest(Quest.LEAVE_ISLAND);
                break;

            // COMMON QUEST 05
            case Quest.FIND_SPIRIT_TREE: 
                CompleteQuestMessage("Found Vita's Tree");
                instance.AddNewQuest(Quest.MEDITATE_ON_TREE);
                break;

            // COMMON QUEST 06
            case Quest.MEDITATE_ON_TREE: 
                CompleteQuestMessage("Vita's Tree Revealed Next Islands");
                LevelComplete();
                SteamAchievements.instance.SetAchievementUnlocked(Achievement.GURU);
                instance.AddNewQuest(Quest.FIND_BITUMEN);   // we don't care about this for Last level, but the ship uses this to set the ship sprite save.
                break;

            // FLORID PEAKS QUEST 01
            case Quest.FIND_DARK_TEMPLE:
                CompleteQuestMessage("Found Dark Temple");
                instance.AddNewQuest(Quest.GET_SILK_WEB);
                break;

            // FLORID PEAKS QUEST 02
            case Quest.GET_SILK_WEB:
                CompleteQuestMessage("Found Silken Web");
                instance.AddNewQuest(Quest.FIND_PEAK_TREE);
                break;

            // FLORID PEAKS QUEST 03
            case Quest.FIND_PEAK_TREE:
                CompleteQuestMessage("Found Spirit Tree");
                instance.AddNewQuest(Quest.SUMMON_SILKEN_MOTHER);
                break;

            // FLORID PEAKS QUEST 04
            case Quest.SUMMON_SILKEN_MOTHER:
                CompleteQuestMessage("Summoned Silken Mother");
                instance.AddNewQuest(Quest.KILL_SILKEN_MOTHER);
                break;

            // FLORID PEAKS QUEST 05
            case Quest.KILL_SILKEN_MOTHER:
                // Each boss kill turns the shield off, spawns a meditation seeder, and adds the
                // climb to the top of that island's tree.
                ShieldManager.instance.on = false;
                GameObject.Instantiate(meditationSeeder);
                CompleteQuestMessage("Destroyed The Silken Mother!");
                instance.AddNewQuest(Quest.GET_TOP_MOTHERS_TREE);
                SteamAchievements.instance.SetAchievementUnlocked(Achievement.QUEEN_KILLER);
                break;

            // FLORID PEAKS QUEST 06
            case Quest.GET_TOP_MOTHERS_TREE:
                CompleteQuestMessage("Vita's Tree Revealed Next Islands");
                instance.AddNewQuest(Quest.FIND_BITUMEN);     
                // LevelComplete unlocks the ship door and queues the island message 2 seconds
                // later.
                LevelComplete();
                break;

            // GOLDEN WASTES QUEST 01
            case Quest.FIND_HORIKS_TOMB:
                CompleteQuestMessage("Found Horik's Tomb");
                instance.AddNewQuest(Quest.GET_HORIKS_CROWN);
                break;

            // GOLDEN WASTES QUEST 02
            case Quest.GET_HORIKS_CROWN:
                CompleteQuestMessage("Found Horik's Crown");
                instance.AddNewQuest(Quest.FIND_WASTE_TREE);
                break;

            // GOLDEN WASTES QUEST 03
            case Quest.FIND_WASTE_TREE:
                CompleteQuestMessage("Found Spirit Tree");
                instance.AddNewQuest(Quest.SUMMON_HORIK);
                break;

            // GOLDEN WASTES QUEST 04
            case Quest.SUMMON_HORIK:
                CompleteQuestMessage("Summoned Horik");
                instance.AddNewQuest(Quest.KILL_HORIK);
                break;

            // GOLDEN WASTES QUEST 05
            case Quest.KILL_HORIK:
                ShieldManager.instance.on = false;
                GameObject.Instantiate(meditationSeeder);
                CompleteQuestMessage("Destroyed Horik!");
                instance.AddNewQuest(Quest.GET_TOP_HORIKS_TREE);
                SteamAchievements.instance.SetAchievementUnlocked(Achievement.KING_KILLER);
                break;

            // GOLDEN WASTES QUEST 06
            case Quest.GET_TOP_HORIKS_TREE:
                CompleteQuestMessage("Horik's Tree Revealed New Islands");
                instance.AddNewQuest(Quest.FIND_BITUMEN);
                LevelComplete();
                break;

            // MOTTLED SLAG QUEST 01
            case Quest.FIND_MOTTLED_SLAG:
                CompleteQuestMessage("Found Mottled Slag");
                instance.AddNewQuest(Quest.GET_PUTRID_BILE);
                break;

            // MOTTLED SLAG QUEST 02
            case Quest.GET_PUTRID_BILE:
                CompleteQuestMessage("Found Putrid Bile");
                instance.AddNewQuest(Quest.FIND_SLAG_TREE);
                break;

            // MOTTLED SLAG QUEST 03
            case Quest.FIND_SLAG_TREE:
                CompleteQuestMessage("Found Bloat's Tree");
                instance.AddNewQuest(Quest.SUMMON_BLOAT);
                break;

            // MOTTLED SLAG QUEST 04
            case Quest.SUMMON_BLOAT:
                CompleteQuestMessage("Summoned Bloat");
                instance.AddNewQuest(Quest.KILL_BLOAT);
                break;

            // MOTTLED SLAG QUEST 05
            case Quest.KILL_BLOAT:
                ShieldManager.instance.on = false;
                GameObject.Instantiate(meditationSeeder);
                CompleteQuestMessage("Destroyed Bloat!");
                SteamAchievements.instance.SetAchievementUnlocked(Achievement.BLOAT_KILLER);
                instance.AddNewQuest(Quest.GET_TOP_BLOAT_TREE);
                break;

            // MOTTLED SLAG QUEST 06
            case Quest.GET_TOP_BLOAT_TREE:
                CompleteQuestMessage("Vita's Tree Revealed New Islands");
                instance.AddNewQuest(Quest.FIND_BITUMEN);
                LevelComplete();
                break;

            // SINKING CLIFFS QUEST 01
            case Quest.FIND_PAZUZU_TREEHOUSE:
                CompleteQuestMessage("Found Pazuzu's Treehouse");
                instance.AddNewQuest(Quest.GET_GOLDEN_SHACKLES);
                break;

            // SINKING CLIFFS QUEST 02
            case Quest.GET_GOLDEN_SHACKLES:
                CompleteQuestMessage("Found Golden Shackles");
                instance.AddNewQuest(Quest.FIND_SPIRIT_TREE);
                // This island skips its own tree steps and goes back to the common spirit-tree
                // chain; AddNewQuest(FIND_SPIRIT_TREE) spawns the meditation seeder.
                break;

            // SINKING CLIFFS QUEST 03
            // No Quest For This Step

            // SINKING CLIFFS QUEST 04
            // No Quest For This Step

            // GASPING BURROWS QUEST 01
            case Quest.SCALE_THE_GREAT_STUMP:
                CompleteQuestMessage("Discovered The First Keep");
                instance.AddNewQuest(Quest.SUMMON_THE_PRIME_TORMENT);
                break;

            // GASPING BURROWS QUEST 02
            case Quest.SUMMON_THE_PRIME_TORMENT:
                CompleteQuestMessage("Summoned The Prime Torment");
                instance.AddNewQuest(Quest.KILL_THE_PRIME_TORMENT);
                break;

            // GASPING BURROWS QUEST 03
            case Quest.KILL_THE_PRIME_TORMENT:
                // The final boss spawns the tormented soul seeder instead of a meditation seeder.
                ShieldManager.instance.on = false;
                CompleteQuestMessage("Killed The Prime Torment");
                instance.AddNewQuest(Quest.RELEASE_TORMENTED_SOULS);
                GameObject.Instantiate(tormentedSoulSeeder);
                break;

            // GASPING BURROWS QUEST 04
            case Quest.RELEASE_TORMENTED_SOULS:
                // Releasing the souls ends the chain: the entry is marked completed, but no
                // message is shown and no quest follows.
                break;

            // UNHANDLED QUEST
            default: Debug.LogError("Unhandled quest trying to be completed."); break;
        }
    }

    /// <summary>
    /// Log labels work as a queue, with the newest text on top. With 4 labels, each text moves down
    /// one place and the text in logs[3] is dropped. At least one label is required.
    /// </summary>
    public void AddQuestToLog(Quest quest, string text) {

        // populate 4 most recent global quests
        for (int i = logs.Length - 1; i > 0; i--) {
            logs[i].text = logs[i-1].text;
        }
        logs[0].text = text;

        LoggedQuest q = new LoggedQuest(quest);

        loggedQuests.Add(q);
        // The banner appears 3 seconds after the log line updates.
        StartCoroutine(DelayNewQuestNotification(text));
    }

    /// <summary>
    /// After the delay, the banner plays the new-quest clip, then sets the font size to 30 plus ten
    /// times the curve value for about half a second; a curve value of 1 gives size 40. It then
    /// settles at half-transparent white and stays until the next quest replaces it.
    /// </summary>
    IEnumerator DelayNewQuestNotification(string msg) {
        yield return new WaitForSeconds(3);

        HUDNotifications.instance.JustPlayClip(newQuestClip, newQuestVol);
        nextQuestText.text = msg;
        nextQuestText.color = Color.white;
        float t = 0;
        while(true) {
            nextQuestText.fontSize = 30 + animateText.Evaluate(t) * 10;
            if (t > 0.5f) {
                nextQuestText.color = new Color(1, 1, 1, 0.5f);
                break;
            }
            t += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Every completion message gets the "Quest Complete: " prefix and is sent 2 seconds later with
    /// the quest icon and sound.
    /// </summary>
    void CompleteQuestMessage(string msg) {
        StartCoroutine(DelayCompleteQuestNotification("Quest Complete: " + msg));
    }

    IEnumerator DelayCompleteQuestNotification(string msg) {
        yield return new WaitForSeconds(2);
        HUDNotifications.instance.AddMessage(msg, questIcon, questDoneClip, questDoneVol, true);
    }

    void LevelComplete() {      
        ShipDoor.instance.UnlockDoor();
        StartCoroutine(DelayLevelCompleteMessage());
    }

    /// <summary>
    /// The island message uses its own clip at volume 0.8.
    /// </summary>
    IEnumerator DelayLevelCompleteMessage() {
        yield return new WaitForSeconds(2);
        HUDNotifications.instance.AddMessage("Island Complete: Next Island Unlocked!", levelDoneClip, 0.8f);
    }

    /// <summary>
    /// This returns the newest logged quest, completed or not, and needs at least one logged entry.
    /// </summary>
    public Quest CurrentQuest() {
        LoggedQuest logged = loggedQuests[loggedQuests.Count - 1];
        return logged.quest;
    }
}
