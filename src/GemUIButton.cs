/*
 * Drives one gem entry in the gem crafting menu. Each frame it animates a count of the player's
 * stock of that gem, pulses its text while highlighted, and eases size and colour back once
 * deselected. A click fills the two GemOptionButton children under gemOptions with the actions
 * that fit the gem's stage (shard, gem or imbued gem). It then shows them and pushes the first one
 * onto the selection stack. Deselecting or disabling the entry hides the options again.
 */
using radium;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GemUIButton : MonoBehaviour
{
    public Collectables gemType;
    public Color color = new Color(1f,0.682f, 0f);
    public Transform gemOptions;

    GemOptionButton optionsA;
    GemOptionButton optionsB;

    ArgonSelectable selectOnClick;
    public ProceduralAnim anim;
    TextMeshProUGUI text;

    [HideInInspector]
    public bool highlighted;

    Color origColor = Color.white;
    float origSize;
    float lastSize;
    float sizeRestoreRate = 0.25f;
    float speed = 17f;
    float mag = 2f;
    float deselectTime;

    AnimatedNumerals animatedNumerals;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();  
        origSize = text.fontSize;
        lastSize = origSize;
        origColor = text.color;


        // sizeRestoreRate starts as a duration in seconds and is inverted into a rate here, so
        // 0.25 becomes 4 per second and the deselect fade (deselectTime going from 0 to 1) lasts
        // 0.25 s.
        sizeRestoreRate = 1f / sizeRestoreRate;
        // Needs at least two GemOptionButton components under gemOptions, inactive ones included;
        // the first found becomes optionsA, which is selected on click, and the second becomes
        // optionsB.
        GemOptionButton[] options = gemOptions.GetComponentsInChildren<GemOptionButton>(true);
        optionsA = options[0];
        optionsB =  options[1];
        selectOnClick = optionsA.gameObject.GetComponent<ArgonSelectable>();

        animatedNumerals = GetComponent<AnimatedNumerals>();


        if(LocalPlayerRegistry.instance.inventory)
        {
            animatedNumerals.SetValue(LocalPlayerRegistry.instance.inventory.GetResourceAmount(gemType));
        }
    }

    void OnDisable()
    {
        gemOptions.gameObject.SetActive(false);
    }

    void Update()
    {
        if(LocalPlayerRegistry.instance.inventory)
        {
            animatedNumerals.UpdateValue(LocalPlayerRegistry.instance.inventory.GetResourceAmount(gemType));
        }

        if(highlighted)
        {
            // The font size swings by up to mag (2 points) around the original size, driven by
            // real time so the pulse ignores time scale. lastSize keeps where the pulse stopped,
            // so the fade back starts from that size.
            text.fontSize = Mathf.Sin(Time.realtimeSinceStartup * speed) * mag + origSize;
            lastSize = text.fontSize;
            text.color = color;
        }
        else if(deselectTime < 1f)
        {
            // Lerp takes the current anim.speed as its start on every frame, so the animation
            // speed falls toward 0 faster than the linear size and colour fade.
            deselectTime += Time.deltaTime * sizeRestoreRate;
            text.fontSize = Mathf.Lerp(lastSize, origSize, deselectTime);
            text.color = Color.Lerp(color, origColor, deselectTime);

            anim.speed = Mathf.Lerp(anim.speed, 0f, deselectTime);
        }
    }

    public void OnClick()
    {
        ArgonSelectable s = GetComponent<ArgonSelectable>();
        // Making optionsA's selectable the active selection pairs with GemOptionButton.Cancel,
        // which pops it off the stack again.
        s.manager.PushSelectionOntoStack(selectOnClick);

        optionsA.gemType = gemType;
        optionsB.gemType = gemType;

        GemCrafting gemCrafting = GemCrafting.instance;

        // A gem type outside the three groups leaves both options with the option and text from
        // the previous click.
        if(gemType == Collectables.EMERALD_SHARD || gemType == Collectables.RUBY_SHARD 
            || gemType == Collectables.DIAMOND_SHARD)
        {
            optionsA.option = GemOption.MERGE;

            optionsA.instructions = "Combine "+ gemCrafting.shardsPerGem.ToString() + " To Make Gem";
            optionsB.option = GemOption.CRUSH;
            optionsB.instructions = "Crush Into "+ gemCrafting.dustFromShard.ToString() +" Spirit Dust";
            
        }
        else if(gemType == Collectables.EMERALD || gemType == Collectables.RUBY
        || gemType == Collectables.DIAMOND)
        {
            optionsA.option = GemOption.IMBUE;
            optionsA.instructions = "Imbue with "+ gemCrafting.dustCostToImbue.ToString() + " Spirit Dust";
            optionsB.option = GemOption.CRUSH;
            optionsB.instructions = "Crush Into "+ gemCrafting.dustFromGem.ToString()+ " Spirit Dust";
        }
        else if(gemType == Collectables.IMBUED_EMERALD || gemType == Collectables.IMBUED_RUBY
        || gemType == Collectables.IMBUED_DIAMOND)
        {
            optionsA.option = GemOption.APPLY;
            optionsA.instructions = "Apply to Spell Slot";
            optionsB.option = GemOption.CRUSH;
            optionsB.instructions = "Crush Into "+ gemCrafting.dustFromImbued.ToString() + " Spirit Dust";
        }

        // The options are filled before activation, so GemOptionButton.OnEnable copies the new
        // instructions into its text.
        gemOptions.gameObject.SetActive(true);

        highlighted = true;
        // 400 is the speed the deselect fade later eases down to 0.
        anim.speed = 400f;
    }

    public void OnSelect()
    {
        highlighted = true;
        anim.speed = 400f;
    }

    public void OnDeselect()
    {
        highlighted = false;
        // Resetting deselectTime restarts the fade in Update from lastSize and the highlight
        // colour.
        deselectTime = 0f;
        gemOptions.gameObject.SetActive(false);
    }
}
