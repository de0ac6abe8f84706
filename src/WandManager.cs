/*
 * Controls the first-person wand and which spell is active. Each frame it lowers or raises the
 * wand from the player's state. It lights or dims the current wand's effects when both wand and
 * spell are ready, reads the spell hotkeys, and flags when the wand is near a surface. switchTime
 * is shared: it is stamped on every hide, show or spell change, and IsWandReady refuses for 0.7 s
 * after it. SelectSpell activates one spell object and starts SwitchWand, which plays the swap
 * animation and picks the matching WandEffects entry that the ready-state code then drives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WandManager : MonoBehaviour
{
    public FPSPlayer player;
    FPSMovement fpsMovement;
    InputControl input;

    [Header("Wand Visuals")]
    public Animator wandAnimator;
    public WandEffects[] wandEffects;

    [Header("Wand Collision")]
    public Transform wandRayCastOrigin;
    public LayerMask wandMask;
    public TotalRayCastHit hit;
    TerrainManager terrain;

    [Header("Audio")]
    public AudioClip wandReadyClip;
    public AudioClip switchWandClip;
    AudioSource source;
    const float wandReadyVolume = 0.1f;
    bool readyClipPlayed;

    [Header("Spells")]
    public GameObject[] spells;
    SpellType[] spellTypes;
    public int currentSpellIndex;
    BaseSpell currentSpell;

    const float maxLightValue = 3f;
    const float maxGemIntensity = 6f;
    const float maxStaffIntensity = 38f;

    WandEffects currentWandEffects;
    bool wandReadyToFire;
    [HideInInspector]
    public bool doHideWand;
    bool wandHidden;
    [HideInInspector]
    public float switchTime;

    void Awake() {
        source = gameObject.AddComponent<AudioSource>();
        source.spatialBlend = 0;
        source.loop = false;
        source.playOnAwake = false;
        // Singletons are cached in Awake. Start then reads player.fpsMovement, which may be set up
        // in another component's Awake.
        terrain = TerrainManager.instance;
        input = InputControl.instance;
    }

    void Start() {
        fpsMovement = player.fpsMovement;

        for (int i = 0; i < wandEffects.Length; i++) {
            wandEffects[i].effectsRoot.SetActive(false);
        }

        spellTypes = new SpellType[spells.Length];
        for (int i = 0; i < spells.Length; i++) {
            spellTypes[i] = new SpellType(i);
            spells[i].SetActive(false);
        }

        // -1 means no spell is selected, so a first selection of index 0 is not skipped as a
        // repeat.
        currentSpellIndex = -1;
    }

    void Update() {
        UpdateWandHiddenState();
        UpdateWandReadyState();
        SwitchSpellsHotkeys();
        UpdateWandCloseState();
    }

    void UpdateWandCloseState() {
        // The surface test reaches 1 unit ahead of the wand tip, so the animator can pull the wand
        // back near walls.
        bool wandClose = terrain.TotalRayCast(wandRayCastOrigin.position, 
                wandRayCastOrigin.forward, 1f, out hit, wandMask);
        wandAnimator.SetBool("wand_close", wandClose);
    }

    void SwitchSpellsHotkeys() {
        // Each hotkey maps to a spell index. SelectSpell ignores spells the player lacks and the
        // one already selected.
        if (input.spell1) {
            StartCoroutine(SelectSpell(0));
        }

        if (input.spell2) {
            StartCoroutine(SelectSpell(1));
        }

        if (input.spell3) {
            StartCoroutine(SelectSpell(2));
        }

        if (input.spell4) {
            StartCoroutine(SelectSpell(3));
        }

        if (input.spell5) {
            StartCoroutine(SelectSpell(4));
        }

        if (input.spell6) {
            StartCoroutine(SelectSpell(5));
        }

        if (input.spell7) {
            StartCoroutine(SelectSpell(6));
        }

        if (input.spell8) {
            StartCoroutine(SelectSpell(7));
        }

        if (input.spell9) {
            StartCoroutine(SelectSpell(8));
        }

    }

    void UpdateWandReadyState() {
        // currentWandEffects is set only when SwitchWand finishes. A switch stamps switchTime, and
        // the 0.7 s gate in IsWandReady outlasts SwitchWand's 0.4 s wait, so this stays false
        // until the new wand is in place.
        bool wandReadyState = IsWandReady() && IsSpellReady();

        // Acts only on a change of state, so materials and broadcasts are not reapplied every
        // frame.
        if (wandReadyState && !wandReadyToFire) { // switched off but should be on
            wandReadyToFire = true;
            currentWandEffects.light.intensity = maxLightValue;
            currentWandEffects.gemMaterial.SetFloat("_Intensity", maxGemIntensity);
            currentWandEffects.flare.SetActive(true);
            currentWandEffects.mesh.GetComponent<Renderer>().material.SetFloat("_Intensity", maxStaffIntensity);
            currentWandEffects.effectsRoot.BroadcastMessage("TurnOn");
        }
        else if (!wandReadyState && wandReadyToFire) { // switched on but should be off
                    wandReadyToFire = false;
            readyClipPlayed = false;
            currentWandEffects.light.intensity = 0;
            currentWandEffects.flare.SetActive(false);
            currentWandEffects.gemMaterial.SetFloat("_Intensity", 0);
            currentWandEffects.mesh.GetComponent<Renderer>().material.SetFloat("_Intensity", 0f);
            currentWandEffects.effectsRoot.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
        }

        // The ready sound plays once per ready period and waits while fire is held.
        // readyClipPlayed is cleared when the wand goes un-ready.
        if (wandReadyState && currentSpell.playReadyClip && !input.fireHold && !readyClipPlayed) {
            source.PlayOneShot(wandReadyClip, wandReadyVolume);
            readyClipPlayed = true;
        }
    }

    void UpdateWandHiddenState() {
        // Death, being underwater, god mode and forced stationary all lower the wand.
        if (player.damageable.hitPoints <= 0 || fpsMovement.belowWater || fpsMovement.godMode || ArgonMain.instance.forceStationary) {
            doHideWand = true;
        }
        else {
            doHideWand = false;
        }
        
        if ((doHideWand) && !wandHidden) {
            wandAnimator.SetTrigger("down");
            wandHidden = true;
            // Backdated by one frame's deltaTime. This also starts the 0.7 s ready block in
            // IsWandReady.
            switchTime = Time.time - Time.deltaTime;
        }
        else if (!doHideWand && wandHidden) {
            wandAnimator.SetTrigger("up");
            wandHidden = false;
            switchTime = Time.time - Time.deltaTime;
        }
    }
   

    bool IsSpellReady() {
        return currentSpell != null && currentSpell.isReady;
    }

    public bool IsWandReady() {
        if (ArgonDebugMode.instance.godMode) {
            return false;
        }
        if (ArgonMain.instance.forceStationary) {
            return false; 
        }
        if (player.damageable.hitPoints <= 0) {
            return false;
        }
        if (fpsMovement.belowWater) {
            return false;
        }
        if (switchTime + 0.7f > Time.time) {
            return false;
        }

        return true;
    }




    public IEnumerator SelectSpellAtStartUp() {
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(SelectSpell(0));
    }


    public IEnumerator SelectSpell(int index) {
        // The spell is ignored if it is not owned, if the wand is lowered, or if it is already
        // selected.
        if (!spellTypes[index].HaveSpell()) {
            yield break;
        }

        if (doHideWand) {
            yield break;
        }

        if (index == currentSpellIndex) {
            yield break;
        }

        // Stamped before switching so IsWandReady blocks firing during the swap animation.
        switchTime = Time.time - Time.deltaTime;
        currentSpellIndex = index;

        for (int i = 0; i < spells.Length; i++) {
            if (i != currentSpellIndex) {
                spells[i].SetActive(false);
            }
            else {
                currentSpell = spells[i].GetComponent<BaseSpell>();
                spells[i].SetActive(true);
                StartCoroutine(SwitchWand());
            }
        }

        // The HUD icon is updated only when a spell selector exists in the scene.
        if (SpellSelector.instance != null) {
            Image wandIcon = ArgonHUD.instance.currentSpellImage;
            wandIcon.sprite = SpellSelector.instance.spellSlots[index].sprite;
        }
    }


    public IEnumerator SwitchWand() {
        // In the first 2 s of a level the spell is swapped without the sound and the down/up
        // animation.
        if (Time.timeSinceLevelLoad > 2) {
            source.PlayOneShot(switchWandClip, 1);
            wandAnimator.SetTrigger("down");
            yield return new WaitForSeconds(0.4f);
            wandAnimator.SetTrigger("up");
        }

        Wand wand = currentSpell.wandType;

        for (int i = 0; i < wandEffects.Length; i++) {
            var isCurrentWand = wandEffects[i].wandType == wand;
            // Inactive wands keep their gem at intensity 1 and their light at 0. Only the matching
            // wand is shown at full strength.
            wandEffects[i].gemMaterial.SetFloat("_Intensity", (isCurrentWand) ? maxGemIntensity : 1);
            wandEffects[i].effectsRoot.SetActive(isCurrentWand);
            wandEffects[i].mesh.SetActive(isCurrentWand);
            wandEffects[i].light.intensity = (isCurrentWand) ? maxLightValue : 0f;
            currentSpell.gameObject.BroadcastMessage("StopCharging", SendMessageOptions.DontRequireReceiver);

            if (isCurrentWand) {
                currentWandEffects = wandEffects[i];
            }
        }

        // Marked as lit because the loop above already set full intensity. If the wand is not
        // ready, the next UpdateWandReadyState takes the dimming branch.
        wandReadyToFire = true;  // just to skip a lerp step
    }
}
