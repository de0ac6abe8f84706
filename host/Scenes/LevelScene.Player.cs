// The level scene's part for the player, which BuildLevel adds after the ship: the singletons the
// player reads (its sounds, the registry, targets and damage, the debug switches, achievements,
// music, the teleporter), the notifications, the water effects on the main camera, the ship's deck,
// and on ArgonMain's object and panels the HUD, the spell wheel and the death screen. The player
// itself is the prefab "player/player" (host/Prefabs/PlayerPrefab.cs), registered with the scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    static void BuildLevelPlayer()
    {
        // The single objects the player depends on are all created first, before the camera, the
        // deck and the panels.
        new GameObject("PlayerAudio").AddComponent<PlayerAudio>();
        new GameObject("LocalPlayerRegistry").AddComponent<LocalPlayerRegistry>();
        new GameObject("AITargetManager").AddComponent<AITargetManager>();
        var damage = new GameObject("DamageManager").AddComponent<DamageManager>();
        // Enemies are whatever is on the NPCs layer and the player whatever is on the Player
        // layer. The mask for all damageable objects also includes Ship, the layer the deck is put
        // on below.
        damage.enemyLayers = LayerMask.GetMask("NPCs");
        damage.playerLayers = LayerMask.GetMask("Player");
        damage.allDamageable = LayerMask.GetMask("Player", "NPCs", "Ship");
        new GameObject("ArgonDebugMode").AddComponent<ArgonDebugMode>();
        new GameObject("SteamAchievements").AddComponent<SteamAchievements>();

        var camera = GameObject.Find("/Main Camera");
        // The scene's AudioListener goes on the main camera, which the MusicManager also follows.
        camera.AddComponent<AudioListener>();
        var music = new GameObject("MusicManager").AddComponent<MusicManager>();
        music.mainCamera = camera.transform;
        music.altitudeClip = EngineHost.Clip("sounds/music/altitude", 30f); // art

        // Fog and depth of field change when the camera goes under the water line.
        camera.AddComponent<DepthOfField>();
        camera.AddComponent<GlobalFog>();
        var underwater = camera.AddComponent<CameraUnderwater>();
        underwater.mainCamTransform = camera.transform;
        // The water and underwater planes are bare objects. The underwater one starts inactive.
        underwater.waterPlane = new GameObject("WaterPlane");
        underwater.underwaterPlane = new GameObject("UnderwaterPlane");
        underwater.underwaterPlane.SetActive(false);
        // The same TimeOfDay is handed to EnemyManager further down, so the water and the enemies
        // read one clock.
        underwater.timeOfDay = GameObject.Find("/TimeOfDay").GetComponent<TimeOfDay>();

        // The notification lines, newest on top.
        var canvas = UI("NotificationCanvas", null);
        canvas.AddComponent<Canvas>();
        var notifications = UI("Notifications", canvas.transform).AddComponent<HUDNotifications>();
        notifications.positiveMessage = EngineHost.Clip("sounds/ui/message_positive", 0.5f); // art
        notifications.negativeMessage = EngineHost.Clip("sounds/ui/message_negative", 0.5f); // art
        notifications.positiveColor = Color.white;
        // Positive messages are white and negative ones a light red.
        notifications.negativeColor = new Color(1f, 0.4f, 0.4f);
        // There are always four notification lines, named Line1 to Line4.
        notifications.slots = new HUDNotificationSlot[4];
        for (int i = 0; i < notifications.slots.Length; i++)
        {
            var slot = UI("Line" + (i + 1), notifications.transform).AddComponent<HUDNotificationSlot>();
            slot.text = Label("Text", slot.transform, "");
            var icon = UI("Icon", slot.transform);
            slot.icon = icon.AddComponent<Image>();
            // Each slot keeps both the icon's Image and the same object's RectTransform.
            slot.imageRect = icon.GetComponent<RectTransform>();
            notifications.slots[i] = slot;
        }

        // The ship's deck, which the player is spawned on and teleported back to.
        Transform ship = GameObject.Find("/ShipRoot/Ship/Model").transform;
        var deck = new GameObject("Deck");
        // The deck is on the Ship layer, which is part of DamageManager's allDamageable mask.
        deck.layer = LayerMask.NameToLayer("Ship");
        // Passing false keeps the local values. The deck sits 1.5 units above the model's origin,
        // and its box of 6 by 1 by 14 is measured in the model's local space, so the model's scale
        // applies to it.
        deck.transform.SetParent(ship, false);
        deck.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        deck.AddComponent<BoxCollider>().size = new Vector3(6f, 1f, 14f);
        new GameObject("PlayerTeleporter").AddComponent<PlayerTeleporter>();
        // A teleport clears the enemies round its goal through EnemyManager; its ghasts come with the
        // enemies' part.
        var enemies = new GameObject("EnemyManager").AddComponent<EnemyManager>();
        // EnemyManager is given the TimeOfDay the water effects already found, instead of looking
        // it up again.
        enemies.timeOfDay = underwater.timeOfDay;

        // The panels are built last, on the ArgonMain found by its root path.
        BuildPlayerPanels(GameObject.Find("/ArgonMain").GetComponent<ArgonMain>());
    }

    // The HUD on ArgonMain's object, the spell wheel and the death screen on its panels.
    static void BuildPlayerPanels(ArgonMain main)
    {
        // The HUD lives on ArgonMain's own object, not on the HUD panel. It is given the panel
        // through hudPanel.
        var hud = main.gameObject.AddComponent<ArgonHUD>();
        Transform panel = main.hudPanel.transform;
        hud.hudPanel = main.hudPanel;
        var heart = UI("Heart", panel);
        hud.heartIcon = heart.GetComponent<RectTransform>();
        hud.healthHeart = heart.AddComponent<Image>();
        hud.redHeart = Resources.Load<Sprite>("ui/hud/heart_red"); // art
        hud.greyHeart = Resources.Load<Sprite>("ui/hud/heart_grey"); // art
        hud.brokenHeart = UI("BrokenHeart", heart.transform);
        // The health number is a label under the heart that animates as its value changes.
        hud.healthNumber = Label("Health", heart.transform, "").gameObject.AddComponent<AnimatedNumerals>();
        // Each resource has two bars: the current amount and its maximum. Every bar is made by Bar
        // at 200 by 16.
        hud.manaBar.bar = Bar("Mana", panel);
        hud.manaMaxBar.bar = Bar("ManaMax", panel);
        hud.adamantBar.bar = Bar("Adamant", panel);
        hud.adamantMaxBar.bar = Bar("AdamantMax", panel);
        hud.flamestoneBar.bar = Bar("Flamestone", panel);
        hud.flamestoneMaxBar.bar = Bar("FlamestoneMax", panel);
        var stomach = UI("Stomach", panel);
        hud.stomach = stomach.GetComponent<RectTransform>();
        hud.stomachImage = UI("Food", stomach.transform).AddComponent<Image>();
        hud.stomachTimer = UI("Timer", stomach.transform).AddComponent<Image>();
        hud.backupStomachImage = UI("BackupFood", stomach.transform).AddComponent<Image>();
        var effects = UI("Effects", panel);
        // Eight effect icons, Effect1 to Effect8. DescribePlayer lists only the enabled ones.
        hud.passiveEffectImages = new Image[8];
        for (int i = 0; i < 8; i++) hud.passiveEffectImages[i] = UI("Effect" + (i + 1), effects.transform).AddComponent<Image>();
        hud.currentSpellImage = UI("CurrentSpell", panel).AddComponent<Image>();
        hud.targetHealthBarBg = Bar("TargetHealth", panel);
        // The target's bar is a child of its background. DescribeItems checks the background's
        // activeSelf before describing the target.
        hud.targetHealthBar = Bar("Bar", hud.targetHealthBarBg.transform);
        hud.bubbles = UI("Bubbles", panel);
        // Five air bubbles. DescribePlayer counts the active ones, for example "air 3 of 5".
        hud.bubbleList = new GameObject[5];
        for (int i = 0; i < 5; i++) hud.bubbleList[i] = UI("Bubble" + (i + 1), hud.bubbles.transform);
        var pain = UI("Pain", main.gameplayOverlay.transform);
        hud.painImage = pain.AddComponent<Image>();
        // The pain image's CanvasGroup is the fade whose alpha DescribeItems reports. The low
        // health fade is a separate CanvasGroup on the gameplay overlay.
        hud.painFadeObj = pain.AddComponent<CanvasGroup>();
        hud.lowHealthFadeObj = UI("LowHealth", main.gameplayOverlay.transform).AddComponent<CanvasGroup>();
        hud.lowHealthClip = EngineHost.Clip("sounds/player/low_health", 2f); // art

        // The wheel wakes when it is first held open, once ArgonMain has woken.
        main.spellPanel.SetActive(false);
        var wheel = main.spellPanel.AddComponent<SpellSelector>();
        wheel.blurCamera = main.blur.gameObject;
        wheel.mixer = new UnityEngine.Audio.AudioMixer { name = "master" };
        wheel.spinner = UI("Spinner", main.spellPanel.transform).AddComponent<Image>();
        // The wheel has one slot per spell, Slot1 onwards, each with a Frame image child.
        wheel.spellSlots = new Image[SpellType.NUM_SPELLS];
        for (int i = 0; i < wheel.spellSlots.Length; i++)
        {
            wheel.spellSlots[i] = UI("Slot" + (i + 1), main.spellPanel.transform).AddComponent<Image>();
            UI("Frame", wheel.spellSlots[i].transform).AddComponent<Image>();
        }
        wheel.spellNameText = Label("SpellName", main.spellPanel.transform, "");
        wheel.defaultColor = Color.white;
        wheel.lockedColor = Color.gray;
        // Both selection sounds play at the same volume, 0.5.
        wheel.haveVolume = wheel.haveNotVolume = 0.5f;
        wheel.wheelUp = EngineHost.Clip("sounds/ui/wheel_up", 0.3f); // art
        wheel.wheelDown = EngineHost.Clip("sounds/ui/wheel_down", 0.3f); // art
        wheel.wheelSelectHave = EngineHost.Clip("sounds/ui/wheel_select", 0.2f); // art
        wheel.wheelSelectHaveNot = EngineHost.Clip("sounds/ui/wheel_locked", 0.2f); // art

        var death = main.deathPanel.AddComponent<DeathScreen>();
        // ArgonMain keeps a reference to the death screen built here.
        main.deathScreen = death;
        death.deathCanvas = main.deathPanel.AddComponent<CanvasGroup>();
        death.youDied = Label("YouDied", main.deathPanel.transform, "You Died");
        death.deathText = Label("Message", main.deathPanel.transform, "");
        death.goToMenu = UI("GoToMenu", main.deathPanel.transform);
        Label("Text", death.goToMenu.transform, "Return to menu");
        death.deathClip = EngineHost.Clip("sounds/ui/death", 3f); // art
        death.statPopupClip = EngineHost.Clip("sounds/ui/stat_popup", 0.3f); // art
        // The stats and totals arrays are paired by index: time in level with total time, enemies
        // with all enemies, spirit dust with all spirit dust.
        var stats = new[] { Collectables.SECONDS_IN_LEVEL, Collectables.ENEMY_COLLECTED, Collectables.SPIRIT_DUST_COLLECTED };
        var totals = new[] { Collectables.SECONDS_TOTAL, Collectables.ENEMY_COLLECTED_TOTAL, Collectables.SPIRIT_DUST_COLLECTED_TOTAL };
        death.stats = new GameObject[stats.Length];
        for (int i = 0; i < stats.Length; i++)
        {
            // The death stat rows start inactive and count from 1, Stat1 to Stat3.
            var row = UI("Stat" + (i + 1), main.deathPanel.transform, false);
            var stat = row.AddComponent<LevelStat>();
            stat.statistic = stats[i];
            stat.totalStatistic = totals[i];
            stat.label = Label("Label", row.transform, "");
            stat.amount = Label("Amount", row.transform, "");
            death.stats[i] = row;
        }
    }

    /// <summary>
    /// Every bar comes out 200 by 16 with an Image, whether it is a HUD bar, a maximum bar or the
    /// target's background and inner bar.
    /// </summary>
    static GameObject Bar(string name, Transform parent)
    {
        var bar = UI(name, parent);
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 16f);
        bar.AddComponent<Image>();
        return bar;
    }

    // What the HUD draws besides its texts: the bars, the stomach, the effect icons and the air bubbles.
    static void DescribePlayer(List<string> lines)
    {
        ArgonHUD hud = ArgonHUD.instance;
        // Like DescribeItems, nothing is written unless the HUD has a player and its panel is
        // active in the hierarchy.
        if (hud == null || hud.player == null || !hud.hudPanel.activeInHierarchy) return;
        // Progress is shown as a whole percent: 0.46 gives "46%".
        System.Func<HUDBar, string> bar = b => Mathf.RoundToInt(b.GetPercentProgress() * 100f) + "%";
        // An icon is named by the part of its sprite name after the last "/", so "icons/apple"
        // gives "apple". A name without "/" is kept whole, because -1 + 1 is 0, and a missing
        // sprite gives "?".
        System.Func<Image, string> icon = i => i.sprite != null ? i.sprite.name.Substring(i.sprite.name.LastIndexOf('/') + 1) : "?";
        string line = "HUD: mana " + bar(hud.manaBar) + " of " + bar(hud.manaMaxBar) + ", adamant " + bar(hud.adamantBar)
            + ", flamestone " + bar(hud.flamestoneBar) + "; stomach "
            + (hud.stomachImage.enabled ? icon(hud.stomachImage) + " " + Mathf.RoundToInt(hud.stomachTimer.fillAmount * 100f) + "%" : "empty")
            + (hud.backupStomachImage.enabled ? " then " + icon(hud.backupStomachImage) : "");
        string[] effects = hud.passiveEffectImages.Where(i => i.enabled).Select(icon).ToArray();
        if (effects.Length > 0) line += "; effects " + string.Join(", ", effects);
        // The air count appears only while the bubble group is active.
        if (hud.bubbles.activeSelf) line += "; air " + hud.bubbleList.Count(b => b.activeSelf) + " of " + hud.bubbleList.Length;
        lines.Add(line);
    }
}
