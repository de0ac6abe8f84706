/*
 * Builds the level start text from the saved biome, then reveals it after 2 seconds, plays a clip
 * and adds that biome's opening quest once. The object deactivates itself after 9 seconds. Both
 * tables below are indexed by the same biome number, so their entries must stay aligned with
 * Biome.Labels and with each other.
 */
using UnityEngine;
using TMPro;

public class LevelStartMessage : MonoBehaviour {

    public AudioClip levelStartClip;
    private TextMeshProUGUI text;
    private float messageTime;
    private float timeSinceStart = 0;
    private bool questSet;
    public AudioSource source;

    /// <summary>
    /// Indexed by "current_level_biome"; the message is placed on the line under the biome label.
    /// </summary>
    private static string[] LevelMessages = new string[] {
        "Deeproot Grove (never used)",
        "Traveling to the Florid Peak",
        "Expel the Silken Mother",
        "Traveling to the Golden Waste",
        "Finish Horik's Reign",
        "Traveling to the Mottled Slag",
        "Eradicate the Bloated Infection",
        "Traveling to the Sinking Cliffs",
        "Banish the Ghost of Pazuzu",
        "Destroy the Prime Torment"
	};

    /// <summary>
    /// Parallel to LevelMessages. Entry i is the first quest added on biome i.
    /// </summary>
    private static Quest[] LevelQuests = new Quest[] {
        Quest.FIND_SPIRIT_TREE,
        Quest.FIND_SPIRIT_TREE,
        Quest.FIND_DARK_TEMPLE,
        Quest.FIND_SPIRIT_TREE,
        Quest.FIND_HORIKS_TOMB,
        Quest.FIND_SPIRIT_TREE,
        Quest.FIND_MOTTLED_SLAG,
        Quest.FIND_SPIRIT_TREE,
        Quest.FIND_PAZUZU_TREEHOUSE,
        Quest.SCALE_THE_GREAT_STUMP,
    };

    // Use this for initialization
    void Start () {

        int loadedBiome = SaveLoad.instance.GetInt("current_level_biome");

        string msg = Biome.Labels[loadedBiome];
        msg += "\n" + LevelMessages[loadedBiome];

        text = GetComponent<TextMeshProUGUI>();
        text.text = msg;
        text.enabled = false;

        // The public source field is replaced here by a new AudioSource. A spatialBlend of 0 makes
        // it play unpositioned (2D).
        source = gameObject.AddComponent<AudioSource>();
        source.spatialBlend = 0;
    }
	
	// Update is called once per frame
	void Update () {
        timeSinceStart += Time.deltaTime;
        if (timeSinceStart > 2) 
        {         
            // questSet makes the reveal, the sound and the quest addition happen on one frame
            // only, even though Update keeps running until 9 seconds.
            if (!questSet) {
                questSet = true;
                text.enabled = true;
                source.PlayOneShot(levelStartClip, 1.0f);

                // set new quest
                int loadedBiome = SaveLoad.instance.GetInt("current_level_biome");
                Quest questToSet = LevelQuests[loadedBiome];

                bool sideQuest = SaveLoad.instance.GetAsBool("current_level_sidequest");
                // On a side-quest level, only spirit-tree starts are swapped for the demon portal
                // quest; island-specific starts stay as they are.
                if (sideQuest && questToSet == Quest.FIND_SPIRIT_TREE)
                {
                    questToSet = Quest.FIND_DEMON_PORTAL;
                }
            
                QuestManager.instance.AddNewQuest(questToSet);
            }
            // Deactivating the object stops Update, which hides the message.
            if (timeSinceStart > 9) {
                gameObject.SetActive(false);
            }
        }
    }
}
