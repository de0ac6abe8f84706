/*
 * SpellType pairs a spell index with its magic school and reads all progress live: gem counts from
 * SaveLoad under spellLevelKeys, wand ownership from saved flags, and spare imbued gems from the
 * local player's inventory, so a copy never goes stale. SpellBook builds one SpellType per spell
 * in Awake and fills the detail panel in SetSelectedSpell. It also runs the upgrade flow:
 * AskUpgradeSpell checks CanUpgradeSpell and opens the confirm panel; UpgradeSpell spends a gem,
 * raises the level and grants achievements; ExitUpgradeSpellConfirmation restores the panels.
 * WandIcon greys out a wand the player does not hold.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spell = SpellType.Spell; // the enum is nested in SpellType (see Spell.cs)

[System.Serializable]
public partial struct SpellType
{
    /// <summary>
    /// Spells come in groups of three per school: indexes 0 to 2 are energy, 3 to 5 earth, and 6
    /// and up fire, matching the order of names and spellLevelKeys. Both arrays are indexed by
    /// (int)spell, so the Spell enum's integer values must follow that same order.
    /// </summary>
    public SpellType(int index)
    {
        spell = (Spell)index;

        if (index <= 2)
            magicType = MagicType.ENERGY;
        else if (index <= 5)
            magicType = MagicType.EARTH;
        else
            magicType = MagicType.FIRE;
    }
    public MagicType magicType;
    public Spell spell;

    /// <summary>
    /// Sizes the spell arrays in SpellBook; names and spellLevelKeys hold exactly this many
    /// entries.
    /// </summary>
    public static int NUM_SPELLS = 9;
    /// <summary>
    /// A spell's level is its gem count, so levels run from 0 (not learned) to 3.
    /// </summary>
    public static int MAX_GEMS_PER_SPELL = 3;

    public static Color EARTH_COLOR = new Color(0.35f, 0.93f, 0.3f);
    public static Color FIRE_COLOR = new Color(1f, 0.35f, 0.11f);
    public static Color ENERGY_COLOR = new Color(0.4f, 0.67f, 1f);

    public static string[] names = { "Spark Shot", "Zap", "Bolt", "Seekers", "Swarm", "Block Shot", "Scorch", "Inferno", "Flame Burst" };
    public static string[] spellLevelKeys = { "spark_shot_level", "zap_level", "bolt_level", "seekers_level", "swarm_level", "block_shot_level", "scorch_level", "inferno_level", "flame_burst_level" };

    /// <summary>
    /// A spell is available only when its school's wand is held and the previous spell in its
    /// school has a gem.
    /// </summary>
    public bool IsLocked()
    {
        return !(HaveWandForSpell() && PreviousSpellUnlocked());
    }

    /// <summary>
    /// true when player has wand for magic type, has fewer than the maximum gems in spell, and has imbued gems available
    /// </summary>
    public bool CanUpgradeSpell()
    {
        // The checks run in order and the first failure wins; a spell already holding 3 gems fails
        // the second check even when gems are in stock.
        if (IsLocked())
            return false;

        if (NumGemsInSpell() >= MAX_GEMS_PER_SPELL)
            return false;

        if (ImbuedGemsAvailable() <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// true for the first spell of a magic type, or when the previous spell has at least one gem
    /// </summary>
    public bool PreviousSpellUnlocked()
    {
		// index % 3 == 0 marks the first spell of each school (0, 3, 6), which needs nothing
		// before it. For Swarm, index 4, the save key at index 3 (seekers_level) must be above 0.
		int index = (int)spell;
		if (index % 3 == 0)
			return true;
		else
		{
			return (SaveLoad.instance.GetInt(spellLevelKeys[index - 1]) > 0);
		}
    }

    public bool HaveWandForSpell()
    {
        bool result = false;

        // Energy spells need no wand; the other schools read a saved flag named after the wand
        // collectable.
        if (magicType == MagicType.ENERGY)
            result = true;
        else if (magicType == MagicType.EARTH)
            result = SaveLoad.instance.GetAsBool(Collectables.VITAL_TWIG.ToString());
        else if (magicType == MagicType.FIRE)
            result = SaveLoad.instance.GetAsBool(Collectables.CHARRED_SWITCH.ToString());

        return result;
    }

    /// <summary>
    /// To be called after verifying level of player's wand.
    /// </summary>
    public int NumGemsInSpell()
    {
        // The gem count is read from the save on each call rather than kept in the struct.
        int index = (int)spell;
        return SaveLoad.instance.GetInt(spellLevelKeys[index]);
    }

    /// <summary>
    /// To be called after verifying level of player's wand.
    /// </summary>
    public bool HaveSpell()
    {
        return NumGemsInSpell() > 0;
    }

    /// <summary>
    /// To be called after verifying level of player's wand.
    /// </summary>
    public bool AtMaxLevel()
    {
        return NumGemsInSpell() == MAX_GEMS_PER_SPELL;
    }

    public int ImbuedGemsAvailable()
    {
        int result = 0;

        // Each school spends its own gem: emerald for earth, ruby for fire, diamond for energy.
        // The amount comes from the local player's inventory.
        if (magicType == MagicType.EARTH)
            result = LocalPlayerRegistry.instance.inventory.GetResourceAmount(Collectables.IMBUED_EMERALD);
        else if (magicType == MagicType.FIRE)
            result = LocalPlayerRegistry.instance.inventory.GetResourceAmount(Collectables.IMBUED_RUBY);
        else if (magicType == MagicType.ENERGY)
            result = LocalPlayerRegistry.instance.inventory.GetResourceAmount(Collectables.IMBUED_DIAMOND);

        return result;
    }

    public void AddGem()
    {
        // CanUpgradeSpell is not checked here; SpellBook.AskUpgradeSpell does that before the
        // confirm step that leads to UpgradeSpell. The saved level rises by one after the gem is
        // consumed and the message is posted.
        if (magicType == MagicType.EARTH)
            LocalPlayerRegistry.instance.inventory.ConsumeResourceIfEnough(Collectables.IMBUED_EMERALD, 1);
        else if (magicType == MagicType.FIRE)
            LocalPlayerRegistry.instance.inventory.ConsumeResourceIfEnough(Collectables.IMBUED_RUBY, 1);
        else if (magicType == MagicType.ENERGY)
            LocalPlayerRegistry.instance.inventory.ConsumeResourceIfEnough(Collectables.IMBUED_DIAMOND, 1);

        HUDNotifications.instance.AddMessage("I assigned my " + GemNeededName() + " to " + SpellName() + "!", true);

        SaveLoad.instance.AddToInt(spellLevelKeys[(int)spell], 1);
    }

    public string GetLevelRomanNumeral()
    {
        // Levels 1 to 3 map to I, II and III; level 0, or any count outside that range, yields an
        // empty string.
        int level = NumGemsInSpell();

        if (level == 0)
            return string.Empty;
        if (level == 1)
            return "I";
        if (level == 2)
            return "II";
        if (level == 3)
            return "III";

        return string.Empty;
    }

    public string GetDescription()
    {
        // Enum values not listed fall to the default and return an empty string, as in the two
        // level descriptions below.
        switch (spell)
        {
            case Spell.SPARK_SHOT:
            {
                string result = "Let loose a small burst of energy. Low rate of fire, low damage.";
                return result;
            }
            case Spell.ZAP:
            {
                string result = "Unleash a massive burst of energy. Depletes entire mana pool.";
                return result;
            }
            case Spell.BOLT:
            {
                string result = "Spawn ball of energy that follows player and attacks nearby enemies.";
                return result;
            }
            case Spell.SEEKERS:
            {
                string result = "Launch clumps of earth that seek your targets and shred them.";
                return result;
            }
            // Wasps
            case Spell.SWARM:
            {
                string result = "Summon forth a swarm of Wasps to protect you.";
                return result;
            }
            // Big chunks of earth
            case Spell.BLOCK_SHOT:
            {
                string result = "Grab blocks of earth and launch them at your foes.";
                return result;
            }
            case Spell.SCORCH:
            {
                string result = "Cast a stream of crackling flames that flow through the earth.";
                return result;
            }
            case Spell.INFERNO:
            {
                string result = "Spawn a stationary ball of fire that spits flames at your foes.";
                return result;
            }
            case Spell.FLAME_BURST:
            {
                string result = "Charge a burst of flaming energy that explodes on contact. Leaves hot crater, chance of starting fire.";
                return result;
            }
            default:
                return string.Empty;
        }
    }

    public string SpellNameWithLevel()
    {
        // The suffix is an Arabic digit from GemLevelAsString; Zap with 2 gems shows "Zap 2", and
        // with 0 gems only the name.
        if (NumGemsInSpell() > 0)
            return SpellName() + " " + GemLevelAsString();
        else
            return SpellName();
    }

    public string SpellName()
    {
        return names[(int)spell];
    }

    public string GetNextLevelAsString()
    {
        // The level the next gem would reach; one assigned gem gives "2".
        return (NumGemsInSpell() + 1).ToString();
    }
    
    public string GemLevelAsString()
    {
        return (NumGemsInSpell()).ToString();
    }

    public string GemNeededName()
    {
        // Energy is the fallback branch, so any school other than earth or fire is reported as
        // needing an Imbued Diamond.
        if (magicType == MagicType.EARTH)
            return "Imbued Emerald";
        else if (magicType == MagicType.FIRE)
            return "Imbued Ruby";
        else
            return "Imbued Diamond";
    }

    public string GetMagicSchool()
    {
        if (magicType == MagicType.EARTH)
        {
            return "Elemental Earth";
        }
        else if (magicType == MagicType.FIRE)
        {
            return "Pyromancy";
        }

        // Energy, and any other school, falls through to "Raw" here and to ENERGY_COLOR below.
        return "Raw";
    }

    public Color GetMagicSchoolColor()
    {
        if (magicType == MagicType.EARTH)
        {
            return EARTH_COLOR;
        }
        else if (magicType == MagicType.FIRE)
        {
            return FIRE_COLOR;
        }

        return ENERGY_COLOR;
    }

    public string GetLevel2Description()
    {
        string result = string.Empty;

        switch (spell)
        {
            case Spell.SPARK_SHOT:
            {
                result += "Uses no mana.";
                return result;
            }
            case Spell.ZAP:
            {
                result += "3x faster.";
                return result;
            }
            case Spell.BOLT:
            {
                result += "Spawn 2 Bolts. 2x damage.";
                return result;
            }
            case Spell.SEEKERS:
            {
                result += "Rapid fire.";
                return result;
            }
            case Spell.SWARM:
            {
                result += "Summon 5 Wasps. 2x damage.";
                return result;
            }
            case Spell.BLOCK_SHOT:
            {
                result += "More damage, much faster.";
                return result;
            }
            case Spell.SCORCH:
            {
                result += "2x damage, heats ground on contact.";
                return result;
            }
            case Spell.INFERNO:
            {
                result += "Boosts rate of fire.";
                return result;
            }
            case Spell.FLAME_BURST:
            {
                result += "Huge damage, faster projectile.";
                return result;
            }
            default:
                return string.Empty;
        }
    }

    public string GetLevel3Description()
    {
        string result = string.Empty;

        switch (spell)
        {
            case Spell.SPARK_SHOT:
            {
                result += "Faster rate of fire.";
                return result;
            }
            case Spell.ZAP:
            {
                result += "2x damage.";
                return result;
            }
            case Spell.BOLT:
            {
                result += "Spawn 3 Bolts. 2x damage.";
                return result;
            }
            case Spell.SEEKERS:
            {
                result += "More damage, but uses more Adamant.";
                return result;
            }
            case Spell.SWARM:
            {
                result += "Summon 10 Wasps. 2x damage.";
                return result;
            }
            case Spell.BLOCK_SHOT:
            {
                result += "More damage, faster and splashes acid.";
                return result;
            }
            case Spell.SCORCH:
            {
                result += "More heat. Shoots sparks through the ground.";
                return result;
            }
            case Spell.INFERNO:
            {
                result += "Inferno lasts longer.";
                return result;
            }
            case Spell.FLAME_BURST:
            {
                result += "Insane damage, fast as a bullet.";
                return result;
            }
            default:
                return string.Empty;
        }
    }

    public string GetInstructions()
    {
        // The checks are ordered so only the first unmet requirement shows: previous spell, then
        // wand, then maximum level, then a gem in stock. Swarm with no Seekers gem reports the
        // previous spell even if the Vital Twig is also missing.
        if (!PreviousSpellUnlocked())
        {
            return "Must unlock previous spell.";
        }

        // Energy spells always pass the wand check, so only earth and fire need a message here.
        if (!HaveWandForSpell())
        {
            if (magicType == MagicType.EARTH)
            {
                return "Spell requires Vital Twig wand.";
            }
            else if (magicType == MagicType.FIRE)
            {
                return "Spell requires Charred Switch wand.";
            }
        }

        if (NumGemsInSpell() == MAX_GEMS_PER_SPELL)
        {
            return "Spell at Maximum Level.";
        }

        if (ImbuedGemsAvailable() <= 0)
        {
            return "Requires an " + GemNeededName() + ".";
        }

        // Once the earlier checks pass, the text invites a button press: level 0 reads as
        // unlocking level 1, otherwise as upgrading to the next level.
        if (NumGemsInSpell() == 0)
        {
            return "Press A/Enter to unlock " + SpellName() + " level 1.";
        }

        return "Press A/Enter to upgrade " + SpellName() + " to level " + GetNextLevelAsString() + ".";
    }
}

/// <summary>
/// Shows one wand's icon in full colour when the local inventory holds at least one wandType,
/// otherwise the grey sprite at half alpha. It checks the inventory count, while
/// SpellType.HaveWandForSpell reads a saved flag.
/// </summary>
[System.Serializable]
public class WandIcon
{
    public Collectables wandType;

    public Sprite colorIcon;
    public Sprite greyIcon;

    public Image image;

    /// <summary>
    /// White at half alpha keeps the grey sprite's own colours but fades it.
    /// </summary>
    private Color greyedOut = new Color(1, 1, 1, 0.5f);

    public void SetIcon()
    {
        if (LocalPlayerRegistry.instance.inventory.GetResourceAmount(wandType) > 0)
        {
            image.sprite = colorIcon;
            image.color = Color.white;
        }
        else
        {
            image.sprite = greyIcon;
            image.color = greyedOut;
        }
    }
}

/// <summary>
/// selectedSpell is overwritten both by browsing and by AskUpgradeSpell, and UpgradeSpell acts on
/// whatever it holds at that moment.
/// </summary>
public class SpellBook : MonoBehaviour
{
    public ArgonSelectionManager selectionManager;

    #region Spell Book UI

    public TextMeshProUGUI spellNameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI magicSchoolText;
    public TextMeshProUGUI level2Text;
    public TextMeshProUGUI level3Text;
    public TextMeshProUGUI instructionsText;

    [Header("Wand Status")]
    public WandIcon radiantStalk;
    public WandIcon vitalTwig;
    public WandIcon charredSwitch;

    #endregion

    #region Spell Upgrade

    [Header("Spell Upgrade")]
    public GameObject tabsPanel;
    public GameObject mainSpellPanel;
    public GameObject confirmSpellAssignmentPanel;
    public ArgonSelectable confirmSpellSelectable;
    public TextMeshProUGUI confirmSpellText;

    public AudioClip firstGemClip;

    public AudioClip secondGemClip;

    public AudioClip disabledClip;

    public AudioClip confirmClip;

    #endregion

    private SpellType selectedSpell;
    /// <summary>
    /// Indexed by (int)Spell so UpgradeSpell can look up each school's three spells by enum value.
    /// </summary>
    private SpellType[] spells;

    /// <summary>
    /// Green for the instruction text when an upgrade is possible; red is used otherwise.
    /// </summary>
    Color actionColor = new Color(0.556f, 0.894f, 0.047f);

    float gemUpgradeVol = 1.0f;

    void Awake()
    {
        // The book starts on the main panel with the confirmation hidden.
        mainSpellPanel.SetActive(true);
        confirmSpellAssignmentPanel.SetActive(false);

        spells = new SpellType[SpellType.NUM_SPELLS];
        for (int i = 0; i < SpellType.NUM_SPELLS; i++)
        {
            spells[i] = new SpellType(i);
        }
    }

    public void OnEnable()
    {
        // The icons are refreshed on every enable, so they reflect wands picked up while the book
        // was closed.
        radiantStalk.SetIcon();
        vitalTwig.SetIcon();
        charredSwitch.SetIcon();        
    }

    public void SetSelectedSpell(SpellType spell)
    {
        selectedSpell = spell;

        // There are three display states. Owned spells show everything. The next spell in a chain,
        // or the first of a school, shows its name and description with the upgrades hidden.
        // Others show as "Unknown Spell". A first-of-school spell lands in the second state even
        // without its wand.
        if (spell.HaveSpell())
        {
            spellNameText.text = spell.SpellNameWithLevel();
            magicSchoolText.text = spell.GetMagicSchool();
            magicSchoolText.color = spell.GetMagicSchoolColor();

            level2Text.text = spell.GetLevel2Description();

            level3Text.text = spell.GetLevel3Description();

            descriptionText.text = spell.GetDescription();
        }
        else if (spell.PreviousSpellUnlocked())
        {
            spellNameText.text = spell.SpellName();
            magicSchoolText.text = spell.GetMagicSchool();
            magicSchoolText.color = spell.GetMagicSchoolColor();
            level2Text.text = "Unlock spell to see upgrade.";
            level3Text.text = "Unlock spell to see upgrade.";
            descriptionText.text = spell.GetDescription();
        }
        else
        {
            spellNameText.text = "Unknown Spell";
            magicSchoolText.text = spell.GetMagicSchool();
            magicSchoolText.color = spell.GetMagicSchoolColor();
            level2Text.text = "Unlock spell to see upgrade.";
            level3Text.text = "Unlock spell to see upgrade.";
            descriptionText.text = "Spell currently locked.";
        }

        instructionsText.text = spell.GetInstructions();
        // The colour follows CanUpgradeSpell, so the text is green only when pressing the button
        // would succeed.
        instructionsText.color = spell.CanUpgradeSpell() ? actionColor : Color.red;
    }

    public void AskUpgradeSpell(SpellType spell)
    {
        // A refused request only plays disabledClip and leaves the panels unchanged.
        if (!spell.CanUpgradeSpell())
        {
            ArgonMain.instance.source.PlayOneShot(disabledClip);
            return;
        }

        ArgonMain.instance.source.PlayOneShot(confirmClip);

        selectedSpell = spell;

        tabsPanel.SetActive(false);
        mainSpellPanel.SetActive(false);
        confirmSpellAssignmentPanel.SetActive(true);
        // Makes the confirm button the current selection. ExitUpgradeSpellConfirmation pops it, so
        // each accepted AskUpgradeSpell must be followed by exactly one exit to keep the selection
        // stack balanced.
        selectionManager.PushSelectionOntoStack(confirmSpellSelectable);

        confirmSpellText.text = "Assign an " + spell.GemNeededName() + " to " + spell.SpellName() + " Spell?";
    }

    public void ExitUpgradeSpellConfirmation()
    {
        confirmSpellAssignmentPanel.SetActive(false);
        tabsPanel.SetActive(true);
        mainSpellPanel.SetActive(true);
        selectionManager.PopSelectionStack();
    }

    public void UpgradeSpell()
    {
        // The level is read before AddGem, so a count of 0 picks the first-gem sound and any
        // higher count the second.
        int level = selectedSpell.NumGemsInSpell();
        if (level == 0)
        {
            ArgonMain.instance.source.PlayOneShot(firstGemClip, gemUpgradeVol);
        }
        else if (level > 0)
        {
            ArgonMain.instance.source.PlayOneShot(secondGemClip, gemUpgradeVol);
        }
		// AddGem writes the new level to the save, and SpellType methods read the save on each
		// call, so the checks below already see this upgrade.
		selectedSpell.AddGem ();

        // A school counts as unlocked when all three of its spells hold at least one gem, and as
        // mastered when all three hold 3 gems.
        bool fireSpellsUnlocked = spells[(int)Spell.FLAME_BURST].HaveSpell() && spells[(int)Spell.INFERNO].HaveSpell() && spells[(int)Spell.SCORCH].HaveSpell();
        bool earthSpellsUnlocked = spells[(int)Spell.SEEKERS].HaveSpell() && spells[(int)Spell.SWARM].HaveSpell() && spells[(int)Spell.BLOCK_SHOT].HaveSpell();
        bool energySpellsUnlocked = spells[(int)Spell.BOLT].HaveSpell() && spells[(int)Spell.ZAP].HaveSpell() && spells[(int)Spell.SPARK_SHOT].HaveSpell();

        bool fireSpellsMaxLevel = spells[(int)Spell.FLAME_BURST].AtMaxLevel() && spells[(int)Spell.INFERNO].AtMaxLevel() && spells[(int)Spell.SCORCH].AtMaxLevel();
        bool earthSpellsMaxLevel = spells[(int)Spell.SEEKERS].AtMaxLevel() && spells[(int)Spell.SWARM].AtMaxLevel() && spells[(int)Spell.BLOCK_SHOT].AtMaxLevel();
        bool energySpellsMaxLevel = spells[(int)Spell.BOLT].AtMaxLevel() && spells[(int)Spell.ZAP].AtMaxLevel() && spells[(int)Spell.SPARK_SHOT].AtMaxLevel();


        // Every upgrade re-checks all the achievements, so ones earned earlier are reported again.
        if(energySpellsUnlocked)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.WIZARD);
        }

        if(energySpellsMaxLevel)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.MASTER_WIZARD);
        }

        if(earthSpellsUnlocked)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.DRUID);
        }

        if(earthSpellsMaxLevel)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.MASTER_DRUID);
        }

        if(fireSpellsUnlocked)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.PYROMANCER);
        }

        if(fireSpellsMaxLevel)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.MASTER_PYROMANCER);
        }


        // The combined achievements need all three schools unlocked, or all nine spells at maximum
        // level.
        if(energySpellsUnlocked && earthSpellsUnlocked && fireSpellsUnlocked)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.WARLOCK);        
        }

        if(energySpellsMaxLevel && earthSpellsMaxLevel && fireSpellsMaxLevel)
        {
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.MASTER_WARLOCK);
        }

        // Closes the confirm panel and pops the selection pushed by AskUpgradeSpell.
        ExitUpgradeSpellConfirmation();
    }
}
