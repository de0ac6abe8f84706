/*
 * In-level controller reached through the static instance. It owns the UI panels, the
 * fade-to/from-black canvas, the cursor mode and the global flags for pause, crafting, spell
 * selection, level completion and failure. Update runs the gameplay input checks only when the
 * game is not paused, loading, in god mode or hiding. It also sets the cursor from the current
 * time scale, updates timeSinceStationary and steps the black fade. Pause and crafting change
 * Time.timeScale, which in turn decides the cursor mode. UpdateStatsAfterLevel writes play time
 * and collectable counts into the save and the running totals.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class ArgonMain : MonoBehaviour
{
    /// <summary>
    /// Alpha units per unscaled second: a full fade between 0 and 1 takes 0.5 s.
    /// </summary>
    private const float FADE_SPEED = 2f;

    [HeaderAttribute("Global Systems")]
    public static ArgonMain instance;
    public InputControl input;
    public BlurOptimized blur;
    public FPSPlayer player;
    public float timeSinceStationary;
    public bool forceStationary = true;

    [HeaderAttribute("Fade To/From Black")]
    public CanvasGroup black;
    private bool fadeToBlack;

    [HeaderAttribute("Pause")]
    public GameObject pausePanel;
    public GameObject gameplayOverlay;

    [HeaderAttribute("Player Dead")]
    public DeathScreen deathScreen;
    public GameObject deathPanel;

    [HeaderAttribute("Level Complete")]
    public GameObject levelCompletePanel;

    [HeaderAttribute("Heads Up Display")]
    public GameObject hudPanel;

    [HeaderAttribute("Interactables: World")]
    public GameObject interactablePanel;
    
    [HideInInspector]
    public bool playerBusy;
    /// <summary>
    /// Reset to zero by SetPauseState and SetCraftingState. UpdatePlaying ignores menu input until
    /// 0.1 s of unscaled time has passed, so the press that changed a menu state is not acted on
    /// again in the next frames.
    /// </summary>
    private float timeSinceInteraction;

    [HeaderAttribute("Interactable: Spells")]
    public GameObject spellPanel;

    [HeaderAttribute("Interactable: Crafting")]
    public GameObject craftingPanel;

    [HeaderAttribute("Loading")]
    public GameObject loadingPanel;

    [HeaderAttribute("Hide Entire UI")]
    public bool showUI;
    public GameObject toggleUI;

    [HeaderAttribute("Global State")]
    public bool levelComplete;
    public bool levelFailed;
    private bool deathScreenActivated;
    public bool loading;
    public bool paused;
    public bool crafting;
    public bool godMode;
    public bool hiding;
    public bool selectingSpell;
    public float timeInLevel;
    public int enemiesKilled;


    [HideInInspector]
    public AudioSource source;

    /// <summary>
    /// In the editor the cursor is left unlocked. In a build it is confined to the window here and
    /// locked by CursorOff.
    /// </summary>
    public static void CursorOn() {
        CursorLockMode mode = Application.isEditor ?
            CursorLockMode.None : CursorLockMode.Confined;

        Cursor.lockState = mode;
        Cursor.visible = true;
    }
    public static void CursorOff() {
        CursorLockMode mode = Application.isEditor ?
            CursorLockMode.None : CursorLockMode.Locked;

        Cursor.lockState = mode;
        Cursor.visible = false;
    }

    void Awake() {
        source = SoundUtils.AddAudioSource(gameObject, false);
    }

    void Start() {
        instance = this;
        
        HideAllPanels();

        // The screen starts fully black with fadeToBlack false, so UpdateFadeToFromBlack fades it
        // in over 0.5 s from the first frame.
        black.alpha = 1f;
        fadeToBlack = false;
        CursorOn();
        ArgonSettings.instance.SetAllSettings();
        gameplayOverlay.SetActive(true);
        toggleUI.SetActive(true);

        // loading starts true, which keeps UpdatePlaying from running until the flag is cleared.
        loading = true;
    }

    private void HideAllPanels() {
        hudPanel.SetActive(false);
        pausePanel.SetActive(false);
        craftingPanel.SetActive(false);
        spellPanel.SetActive(false);
        deathPanel.SetActive(false);
        levelCompletePanel.SetActive(false);
        interactablePanel.SetActive(false);
        loadingPanel.SetActive(false);
    }

    void Update() {

        if(!paused && !loading && !godMode && !hiding) {
            UpdatePlaying();
        }

        // Pause (time scale 0) and crafting (0.2) are both below 0.9, so the cursor shows in those
        // menus and is hidden in normal play at 1.
        if(Time.timeScale < 0.9f) {
            CursorOn();
        }
        else {
            CursorOff();
        }

        if (forceStationary) {
            timeSinceStationary = 1f;
        }
        else {
            // The value is clamped to [-1, 1] before the scaled frame time is subtracted. Once
            // forceStationary is cleared, it counts down from 1 and reaches about -1 after two
            // seconds, then stays there.
            timeSinceStationary = Mathf.Max(timeSinceStationary, -1f);
            timeSinceStationary = Mathf.Min(timeSinceStationary, 1f);
            timeSinceStationary -= Time.deltaTime;
        }

        UpdateFadeToFromBlack();
    }

    private void UpdateFadeToFromBlack() {
        float direction = fadeToBlack ? FADE_SPEED : -FADE_SPEED;
        // Unscaled time keeps the fade moving while the game is paused at time scale 0. At 60 fps
        // each frame changes alpha by about 0.033.
        float deltaAlpha = Time.unscaledDeltaTime * direction;

        black.alpha += deltaAlpha;
        black.alpha = Mathf.Max(0, Mathf.Min(1, black.alpha));

        // The canvas object is switched off once it is fully transparent and back on as soon as
        // alpha rises above zero.
        black.gameObject.SetActive(
            black.alpha > 0
        );
    }

    public void StartFadeFromBlack() {
        fadeToBlack = false;
    }

    public void StartFadeToBlack() {
        fadeToBlack = true;
    }

    /// <summary>
    /// Hands the same player to the HUD, the spell selector, the map and the death screen's look
    /// control.
    /// </summary>
    public void AssignPlayer(FPSPlayer fpsPlayer) {
        player = fpsPlayer;

        ArgonHUD hud = GetComponent<ArgonHUD>();
        hud.AssignPlayerToHUD(fpsPlayer);

        SpellSelector spellUI = spellPanel.GetComponent<SpellSelector>();
        spellUI.AssignPlayerToSpellSelector(fpsPlayer);

        MapManager.instance.AssignPlayerToMap(fpsPlayer);

        deathScreen.look = player.mouseLook;

        gameplayOverlay.SetActive(true);
    }

    public void SetUIVisible(bool isVisible) {
        showUI = isVisible;
        toggleUI.SetActive(showUI);
        
    }

    public void UpdatePlaying() {

        timeInLevel += Time.unscaledDeltaTime;

        timeSinceInteraction += Time.unscaledDeltaTime;
        // Menu input is read only while the level is neither failed nor complete, and only 0.1 s
        // after the last menu state change.
        if (!levelFailed && !levelComplete && timeSinceInteraction > 0.1f)
        {
           
            playerBusy = false;
            // ShowPauseMenu runs first, so if pause is pressed, the crafting and spell checks in
            // the same frame see paused set and return early.
            ShowPauseMenu();
            ShowCrafting();
            ShowSpellSelector();
            // playerBusy is cleared above and then recomputed from the flags the three calls may
            // have changed.
            playerBusy = crafting || paused || selectingSpell;
        }

        // Checking activeSelf makes this branch run only once, since it is skipped after the panel
        // is shown. Completion takes priority over failure when both flags are set.
        if (levelComplete && !levelCompletePanel.activeSelf) {
            playerBusy = true;
            HideAllPanels();
            levelCompletePanel.SetActive(true);
        }
        else if (levelFailed && !deathScreenActivated) {
            playerBusy = true;
            // deathScreenActivated ensures OnDie is called only once per failure.
            deathScreenActivated = true;
            HideAllPanels();
            deathPanel.SetActive(true);
            deathScreen.OnDie();
        }      
    }

    public void ShowPauseMenu() {
        // Pause is refused while the crafting menu is open.
        if (input.pausePress && !crafting) {
            SetPauseState(true);
        }
    }
    public void ShowCrafting() {
        if (paused || crafting) {
            return;
        }

        if (input.openCraftingPress) {
            SetCraftingState(true);
        }
        else if (input.toggleMap) {
            SetCraftingState(true);
            craftingPanel.GetComponent<CraftingUI>().SetTab((int)CraftingUI.Tab.MAP);

        }
    }

    public void ShowSpellSelector() {
        if (paused || crafting) {
            return;
        }

        // The spell panel is shown only while the choose-spell input is held, and hides as soon as
        // it is released.
        spellPanel.SetActive(input.chooseSpellHold);
    }

    public void QuitToMenu() {
        // Time scale is global and persists across scene loads, so it is restored to 1 before
        // leaving a paused game.
        Time.timeScale = 1f;
        Application.LoadLevel("startup");
    }

    public void QuitToDesktop() {
        Application.Quit();
    }

    public void OnApplicationFocus(bool focus) {
        // Losing focus in a build pauses the game only during active play, judged here by the HUD
        // panel being visible.
        if (!Application.isEditor && !focus 
            && hudPanel.activeSelf && !paused) {
            SetPauseState(true);
        }
    }

    public void SetCraftingState(bool onOff) {
        crafting = onOff;
        // Crafting slows the game to a fifth of normal speed rather than stopping it, and holds
        // the player stationary while the panel is open.
        Time.timeScale = crafting ? 0.2f : 1f;
        craftingPanel.SetActive(crafting);
        hudPanel.SetActive(!crafting);
        forceStationary = crafting;

        
        blur.enabled = onOff;

        ArgonSettings settings = ArgonSettings.instance;
        settings.SetMasterVolume(settings.GetMasterVolumeSetting());

        timeSinceInteraction = 0f;
    }

    public void SetPauseState(bool pause) {
        paused = pause;
        // Pause stops scaled time entirely; the black fade and the menu-input delay use unscaled
        // time and keep running.
        Time.timeScale = paused ? 0f : 1f;
        pausePanel.SetActive(paused);
        gameplayOverlay.SetActive(!paused);
        forceStationary = paused;

        ArgonSettings settings = ArgonSettings.instance;
        settings.SetMasterVolume(settings.GetMasterVolumeSetting());

        timeSinceInteraction = 0f;

    }

    /// <summary>
    /// For the two stats tracked on this object (seconds in level and enemies killed), the
    /// inventory amount is first overwritten from the fields. The level amount of tempStat is then
    /// added to totalStat; for example, 3 rubies this level and a total of 10 give a new total of
    /// 13.
    /// </summary>
    private void UpdateStatTotals(Collectables tempStat, Collectables totalStat) {
        PlayerInventory inventory = LocalPlayerRegistry.instance.inventory;

        if (tempStat == Collectables.SECONDS_IN_LEVEL) {
            inventory.SetResourceAmount(
                Collectables.SECONDS_IN_LEVEL, (int)timeInLevel
            );
        }

        if(tempStat == Collectables.ENEMY_COLLECTED) {
            inventory.SetResourceAmount(
                Collectables.ENEMY_COLLECTED, enemiesKilled
            );
        }

        int tempAmount = inventory.GetResourceAmount(tempStat);
        inventory.GainResource(totalStat, tempAmount);
    }

    public void UpdateStatsAfterLevel() {
        // Fractional seconds are truncated, so 125.8 s becomes 125. The same value feeds both the
        // per-level count and the running total.
        int timeSeconds = (int)timeInLevel;
        SaveLoad.instance.SetInt(
            "seconds_played", timeSeconds
        );
        SaveLoad.instance.AddToInt(
            "seconds_played_total", timeSeconds
        );
        SaveLoad.instance.SetInt(
            "level_passed", 1
        );


        UpdateStatTotals(
            Collectables.DIAMOND_SHARD_COLLECTED,
            Collectables.DIAMOND_SHARD_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.EMERALD_SHARD_COLLECTED,
            Collectables.EMERALD_SHARD_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.RUBY_SHARD_COLLECTED,
            Collectables.RUBY_SHARD_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.DIAMOND_COLLECTED,
            Collectables.DIAMOND_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.EMERALD_COLLECTED,
            Collectables.EMERALD_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.RUBY_COLLECTED,
            Collectables.RUBY_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.SPIRIT_DUST_COLLECTED,
            Collectables.SPIRIT_DUST_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.ENEMY_COLLECTED,
            Collectables.ENEMY_COLLECTED_TOTAL
        );
        UpdateStatTotals(
            Collectables.SECONDS_IN_LEVEL,
            Collectables.SECONDS_TOTAL
        );
    }

    /// <summary>
    /// Sets alpha directly, reaches full black after 0.3 s of scaled time, then loads level select
    /// in the same frame.
    /// </summary>
    private IEnumerator FadeToLevelSelect() {
        black.gameObject.SetActive(true);
        float blendTime = 0.3f;
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                0f, 1f,
                t
            );

            black.alpha = alpha;

            if (alpha >= 1f) {
                Application.LoadLevel("level_select");
                yield break;
            }
            yield return null;
        }
    }

    public void TeleportToShip() {
        StartCoroutine(FadeTeleportToShip());
    }

    /// <summary>
    /// The player is invincible and held stationary throughout. The 2 s wait covers the 0.5 s fade
    /// to black before the teleport; the screen then stays black for 1.5 s before fading back in.
    /// </summary>
    private IEnumerator FadeTeleportToShip() {
        LocalPlayerRegistry.instance.player.damageable.invincible = true;
        forceStationary = true;
        StartFadeToBlack();
        yield return new WaitForSeconds(2f);
        PlayerTeleporter.instance.TeleportPlayerToShipRoof();
        yield return new WaitForSeconds(1.5f);
        LocalPlayerRegistry.instance.player.damageable.invincible = false;
        forceStationary = false;
        StartFadeFromBlack();
        yield break;
    }

    public void TriggerEndCutscene() {
        
        StartCoroutine(FadeToEndCutscene());
    }

    /// <summary>
    /// Uses the same 0.3 s ramp to black as FadeToLevelSelect, then loads the end cutscene scene.
    /// </summary>
    private IEnumerator FadeToEndCutscene() {
        black.gameObject.SetActive(true);
        float blendTime = 0.3f;
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                0f, 1f,
                t
            );

            black.alpha = alpha;

            if (alpha >= 1f) {
                Application.LoadLevel("end_cutscene");
                yield break;
            }
            yield return null;
        }
    }
}
