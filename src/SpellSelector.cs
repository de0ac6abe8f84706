/*
 * Runs a radial spell wheel. Awake lays the slots on a circle and builds a SpellType per slot.
 * Enabling the wheel slows time to a tenth, blurs the background and drops the mixer pitch;
 * disabling it undoes these and asks the player's WandManager to switch to the chosen slot. Each
 * frame, stick or mouse direction turns the spinner and selects the owned spell whose slot lies
 * nearest. AssignPlayerToSpellSelector must run before the wheel is first disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellSelector : MonoBehaviour
{
    #region Singleton

    public static SpellSelector instance;

    #endregion Singleton

    private InputControl input;
    private WandManager wandManager;
    private ArgonMain main;

    #region Spell Images and Animation

    [Header("Blur background")]
    public GameObject blurCamera;

    [Header("Spell Slots")]
    public float slotRadius = 40.0f;
    public Image spinner;
    public Image[] spellSlots;
    private Image[] spellFrames;
    public TMPro.TextMeshProUGUI spellNameText;
    public Color defaultColor;
    public Color lockedColor;

    #endregion

    #region Sound for Spell Wheel

    [Header("Audio")]
    public UnityEngine.Audio.AudioMixer mixer;
    public AudioClip wheelUp;
    public AudioClip wheelSelectHave;
    public AudioClip wheelSelectHaveNot;
    public AudioClip wheelDown;
    public float haveVolume;
    public float haveNotVolume;
    AudioSource source;
    int lastSlot = 0;

    #endregion

    UnityStandardAssets.ImageEffects.BlurOptimized blur;
    // which index of spellSlot is currently selected
    int selectedSlot;
    Vector2[] slotVectors;
    float currentAngle;
    Vector3 orig, big;

    int numSpells;
    SpellType[] spells;

    private Vector2 screenMiddle;
    private Vector2 cursorScreenPos;

    private Vector2 stick;

    void Awake()
    {
        instance = this;

        input = InputControl.instance;

        main = ArgonMain.instance;

        Vector2 spinnerPos = spinner.rectTransform.localPosition;

        numSpells = spellSlots.Length;
        spellFrames = new Image[numSpells];
        slotVectors = new Vector2[numSpells];
        spells = new SpellType[numSpells];

        for (int i = 0; i < slotVectors.Length; i++)
        {
            spells[i] = new SpellType(i);
            // Each slot's first child must carry the frame Image.
            spellFrames[i] = spellSlots[i].gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();

            // Slot i sits at i/numSpells of a turn plus 180 degrees, counterclockwise. With 9
            // slots, slot 0 is straight left, slotRadius units from the spinner, and each later
            // slot is 40 degrees further on. Slot i shows spell i, so slot order must follow spell
            // order.
            float percentThrough = (float)i / numSpells;
            float degrees = (percentThrough * 360f);

            Vector2 slotVector = DegToVector2(degrees + 180.0f);
            spellSlots[i].rectTransform.localPosition = spinnerPos + slotVector * slotRadius;
            slotVectors[i] = slotVector;
        }
        orig = spellSlots[0].rectTransform.localScale;
        big = orig * 1.2f;

        blur = blurCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();

        source = gameObject.AddComponent<AudioSource>();
        source.spatialBlend = 0;
    }

    public void AssignPlayerToSpellSelector(FPSPlayer spawnedPlayer)
    {
        wandManager = spawnedPlayer.wandManager;
    }

    void OnEnable()
    {
        main.selectingSpell = true;
        blur.enabled = true;
        source.PlayOneShot(wheelUp);
        Time.timeScale = .1f;
        // "master_pitch" must be an exposed parameter on the mixer; OnDisable sets it back to 1.
        mixer.SetFloat("master_pitch", .3f);

        screenMiddle = new Vector2(0.5f, 0.5f);
    }

    void OnDisable()
    {
        main.selectingSpell = false;
        Time.timeScale = 1.0f;
        blur.enabled = false;
        // The coroutine is started on wandManager, so it belongs to that object rather than to
        // this one, which is being disabled.
        wandManager.StartCoroutine(wandManager.SelectSpell(selectedSlot));
        source.PlayOneShot(wheelDown);
        mixer.SetFloat("master_pitch", 1.0f);
    }

    void Update()
    {
        stick.Set(input.rawLookX, input.rawLookY);
        bool usingStick = stick.magnitude > input.deadzone;

        // With no input the previous selection stays and only the animations advance.
        if (usingStick == false && input.mouseMoved == false)
        {
            UpdateSlotAnimations();
            return;
        }

        Vector2 pointingVec;
        if (usingStick)
        {
            stick.Normalize();
            // The -90 turns atan2's angle from the +x axis into a rotation for a spinner graphic
            // that points up at 0 degrees.
            currentAngle = Mathf.Atan2(stick.y, stick.x) * Mathf.Rad2Deg - 90;

            pointingVec = new Vector2(-stick.x, -stick.y);
        }
        else
        {
            cursorScreenPos.Set(input.mousePosition.x / Screen.width, input.mousePosition.y / Screen.height);
            // Multiplying the 0..1 offset by the screen size restores pixel proportions, so the
            // angle is not stretched on wide screens.
            Vector2 cVec = Vector2.Scale(cursorScreenPos - screenMiddle, new Vector2(Screen.width, Screen.height)).normalized;
            currentAngle = Mathf.Atan2(cVec.y, cVec.x) * Mathf.Rad2Deg - 90;

            pointingVec = new Vector2(-cVec.x, -cVec.y);
        }

        spinner.rectTransform.rotation = Quaternion.Euler(0.0f, 0.0f, currentAngle);

        // pointingVec is the reversed input, so the smallest dot picks the slot nearest the input:
        // input to the left gives (1, 0), and slot 0 at (-1, 0) scores -1 and wins. Slots without
        // the spell are skipped, so with none owned selectedSlot keeps its old value; on a tie the
        // later slot wins.
        float closestDot = 999;
        for (int i = 0; i < slotVectors.Length; i++)
        {
            if (spells[i].HaveSpell() == false)
                continue;

            var dot = Vector2.Dot(slotVectors[i], pointingVec);
            if (dot <= closestDot)
            {
                selectedSlot = i;
                closestDot = dot;
            }
        }

        UpdateSlotAnimations();

        if (selectedSlot != lastSlot)
        {
            if (spells[selectedSlot].HaveSpell())
                source.PlayOneShot(wheelSelectHave, haveVolume);
            else
                source.PlayOneShot(wheelSelectHaveNot, haveNotVolume);
        }

        lastSlot = selectedSlot;
    }

    void UpdateSlotAnimations()
    {
        // Time.deltaTime is scaled, so at timeScale 0.1 and 60 frames per second dt is about 0.05,
        // a 5% step toward the target each frame.
        float dt = Time.deltaTime * 30.0f;

        for (int i = 0; i < spellSlots.Length; i++)
        {
            bool have = spells[i].HaveSpell();

            if (i == selectedSlot)
            {
                spellNameText.text = SpellType.names[i];
                spellNameText.color = spells[i].GetMagicSchoolColor();
                spellFrames[i].color = Color.Lerp(spellFrames[i].color, spellNameText.color, dt);
                spellSlots[i].color = Color.Lerp(spellSlots[i].color, Color.white, dt);
                spellSlots[i].rectTransform.localScale = Vector2.Lerp(spellSlots[i].rectTransform.localScale, big, dt);
            }
            else
            {
                Color frameColor = have ? Color.white : Color.black;
                Color slotColor = have ? defaultColor : lockedColor;

                spellFrames[i].color = Color.Lerp(spellFrames[i].color, frameColor, dt);
                spellSlots[i].color = Color.Lerp(spellSlots[i].color, slotColor, dt);
                spellSlots[i].rectTransform.localScale = Vector2.Lerp(spellSlots[i].rectTransform.localScale, orig, dt);
            }
        }
    }

    public static float Vec2ToAngle(Vector2 vec)
    {
        // Measures clockwise from +y. atan2(x, y) is negative for x < 0, so adding 360 maps the
        // result into 0 to 360: (1, 0) gives 90 and (-1, 0) gives 270.
        if (vec.x < 0)
        {
            return 360 - Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg * -1;
        }
        return Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg;
    }

    private Vector2 DegToVector2(float degree)
    {
        return new Vector2(Mathf.Cos(degree * Mathf.Deg2Rad), Mathf.Sin(degree * Mathf.Deg2Rad));
    }
}
