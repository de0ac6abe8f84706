// The level scene's course, which BuildLevel adds after the items: the ship's furnace, door and
// hiding hatch (each an InteractableItem whose use event the scene bound), its clips and the camera
// that looks at it once the level is done; the pause panel's buttons; the level-complete screen and
// the start banner on ArgonMain's panels; the day cycle's sky colours of each biome.
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildLevelCourse()
    {
        var main = GameObject.Find("/ArgonMain").GetComponent<ArgonMain>();
        var ship = Object.FindObjectOfType<Ship>();
        ship.hideClip = EngineHost.Clip("sounds/ship/hide", 1f); // art
        ship.fillFurnaceClip = EngineHost.Clip("sounds/ship/fill_furnace", 1f); // art
        ship.stopFurnaceClip = EngineHost.Clip("sounds/ship/stop_furnace", 1f); // art
        ship.engineLoopClip = EngineHost.Clip("sounds/ship/engine_loop", 4f); // art

        // On the deck, at eye height round the spawn point: the door ahead (at the bow), the furnace to
        // the right and the hatch behind (at the stern).
        InteractableItem furnace = ship.furnaceInteractable;
        furnace.transform.localPosition = new Vector3(3f, 3.5f, 0f);
        furnace.popUpMessage = "Fuel the furnace";
        EngineHost.Wire(furnace.useEvent, ship, "FillFurnace");
        var door = Child("Door", ship.animationRoot, new Vector3(0f, 3.5f, 4f)).gameObject;
        var shipDoor = door.AddComponent<ShipDoor>();
        shipDoor.ship = ship;
        var doorUse = door.AddComponent<InteractableItem>();
        doorUse.popUpMessage = "Leave the island";
        EngineHost.Wire(doorUse.useEvent, shipDoor, "TryLeaveLevel");
        var hatch = Child("Hatch", ship.animationRoot, new Vector3(0f, 3.5f, -4f)).gameObject.AddComponent<InteractableItem>();
        hatch.popUpMessage = "Hide till morning";
        EngineHost.Wire(hatch.useEvent, ship, "HideTillMorning");

        // The pause panel's menu: resume, quit to the title, quit the game.
        var selection = main.pausePanel.AddComponent<ArgonSelectionManager>();
        ArgonSelectable resume = Button("Resume", main.pausePanel.transform, "Resume", 1);
        ArgonSelectable menu = Button("QuitToMenu", main.pausePanel.transform, "Quit to Menu", 2);
        ArgonSelectable desktop = Button("QuitToDesktop", main.pausePanel.transform, "Quit to Desktop", 3);
        EngineHost.Wire(resume.onClick, main, "SetPauseState", false);
        EngineHost.Wire(menu.onClick, main, "QuitToMenu");
        EngineHost.Wire(desktop.onClick, main, "QuitToDesktop");
        Column(resume, menu, desktop);
        selection.currentSelection = resume;

        // The level-complete screen: a row for each stat that UpdateStatsAfterLevel carries into its total.
        var camToggle = Camera.main.GetComponent<ToggleTargetCam>();
        camToggle.levelDoneCam = Child("LevelDoneCam", ship.transform, new Vector3(-25f, 15f, -25f));
        camToggle.levelDoneCam.LookAt(ship.transform);
        Transform panel = main.levelCompletePanel.transform;
        var done = panel.gameObject.AddComponent<LevelCompleteScreen>();
        done.camToggle = camToggle;
        done.title = Label("Title", panel, "Island Complete").gameObject;
        done.upgrades = UI("Upgrades", panel);
        done.instructions = Label("Instructions", panel, "Press Use to continue").gameObject;
        done.levelDoneClip = EngineHost.Clip("sounds/ui/level_done", 3f); // art
        done.statPopupClip = EngineHost.Clip("sounds/ui/stat_popup", 0.3f); // art
        done.levelDoneLoop = EngineHost.Clip("sounds/music/level_done_loop", 20f); // art
        // (the nine per-level stats and their totals, in the same order, nine apart)
        done.stats = new GameObject[9];
        for (int i = 0; i < done.stats.Length; i++)
        {
            var row = UI("Stat" + (i + 1), panel, false);
            var stat = row.AddComponent<LevelStat>();
            stat.statistic = Collectables.DIAMOND_SHARD_COLLECTED + i;
            stat.totalStatistic = Collectables.DIAMOND_SHARD_COLLECTED_TOTAL + i;
            stat.label = Label("Label", row.transform, "");
            stat.amount = Label("Amount", row.transform, "");
            done.stats[i] = row;
        }

        // The start banner comes up with the HUD.
        var banner = Label("LevelStart", main.hudPanel.transform, "").gameObject.AddComponent<LevelStartMessage>();
        banner.levelStartClip = EngineHost.Clip("sounds/ui/level_start", 2f); // art

        // The sky colours of each biome (art: plain colours, each biome tinted its own way).
        var timeOfDay = GameObject.Find("/TimeOfDay").GetComponent<TimeOfDay>();
        Color[] tints = { new Color(0.3f, 0.6f, 0.3f), new Color(0.5f, 0.8f, 0.4f), new Color(0.8f, 0.5f, 0.7f), new Color(0.9f, 0.7f, 0.3f),
            new Color(0.9f, 0.8f, 0.5f), new Color(0.4f, 0.6f, 0.5f), new Color(0.5f, 0.4f, 0.3f), new Color(0.4f, 0.5f, 0.7f),
            new Color(0.6f, 0.7f, 0.9f), new Color(0.5f, 0.3f, 0.4f) };
        timeOfDay.biomeSettings = tints.Select((tint, i) => new BiomeSettings {
            biome = (BiomeEnum)i, skyHighSun = tint, horizonLowSun = new Color(1f, 0.6f, 0.4f),
            horizonHighSun = Color.Lerp(tint, Color.white, 0.5f), skyNight = new Color(0.05f, 0.05f, 0.15f),
            horizonNight = new Color(0.1f, 0.1f, 0.2f) }).ToArray();
    }

    // The day cycle (night while the moon is up, as the ship's hiding reads it), the furnace, the
    // music's two tracks and what Steam has kept of this run.
    static partial void DescribeCourse(List<string> lines)
    {
        TimeOfDay day = TimeOfDay.instance;
        if (day == null || Ship.instance == null || MusicManager.instance == null) return;
        lines.Add("time of day " + day.timeOfDay.ToString("0.00") + (day.timeOfDay > 0.51f && day.timeOfDay < 0.95f ? " (night)" : " (day)")
            + ", ambient " + RenderSettings.ambientLight);
        lines.Add("ship: furnace " + (Ship.instance.furnaceOn ? "on" : "off"));
        AudioSource[] music = MusicManager.instance.GetComponents<AudioSource>();
        System.Func<AudioSource, string> track = a => a.clip.name.Substring(a.clip.name.LastIndexOf('/') + 1) + " " + Mathf.RoundToInt(a.volume * 100f) + "%";
        lines.Add("music: combat " + track(music[0]) + ", peace " + track(music[1]));
        bool got;
        string[] achieved = System.Enum.GetNames(typeof(Achievement)).Where(a => SteamUserStats.GetAchievement(a, out got) && got).ToArray();
        string[] kept = System.Enum.GetNames(typeof(SteamStatID)).Select(s => { int v; SteamUserStats.GetStat(s, out v); return s + " " + v; }).ToArray();
        lines.Add("steam: achievements " + (achieved.Length > 0 ? string.Join(", ", achieved) : "none") + "; stats " + string.Join(", ", kept));
    }
}
