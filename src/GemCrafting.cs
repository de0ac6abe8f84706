/*
 * Runs a separate gem workbench screen through a single static instance. ShowCraftingUI turns on
 * the background blur, holds the player still and hides the HUD, and OnDisable undoes those steps.
 * Crush, MergeShards and ImbueGem convert items in the local inventory and report shortfalls
 * through CraftingErrors without changing anything. ShowGemCrafting and ShowGemAssignment switch
 * between two sub-panels. ShowCraftingUI must run before Update, because it is the only place the
 * inventory field is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GemCrafting : MonoBehaviour
{
    public static GemCrafting instance;

    public GameObject craftingUI;
    public GameObject assignmentUI;

    public ArgonSelectable firstSelectedCrafting;
    public ArgonSelectable firstSelectedAssignment;

    [Header("Other Components")]

    public GameObject hud;
    public GameObject blurCamera;
    public ArgonSelectionManager selectionManager;


    [Header("Inventory Amounts")]

    public AnimatedNumerals spiritDustNumeral;

    UnityStandardAssets.ImageEffects.BlurOptimized blur;
    float timeSinceActive;

    PlayerInventory inventory;

    [Header("Crafting Amounts")]

    public int dustCostToImbue = 100;
    public int dustFromShard = 25;
    public int dustFromGem = 50;
    public int dustFromImbued = 100;
    public int shardsPerGem = 25;

    void Awake()
    {
        // The last instance to wake becomes the shared one, and the selection manager is taken
        // from this object, replacing any value set in the Inspector.
        instance = this;
        blur = blurCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        selectionManager = GetComponent<ArgonSelectionManager>();
        craftingUI.SetActive(false);
        assignmentUI.SetActive(false);
    }

    void OnDisable() {

        // Closing within half a second of ShowCraftingUI leaves the blur, the stationary flag and
        // the HUD unchanged; Deactivate applies the same 0.5 second rule.
        if (timeSinceActive > 0.5f) {
            blur.enabled = false;
            ArgonMain.instance.forceStationary = false;
            hud.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled time, so this timer stops while the time scale is zero.
        timeSinceActive += Time.deltaTime;
        spiritDustNumeral.UpdateValue(inventory.GetResourceAmount(Collectables.SPIRIT_DUST));
    }

    public void ShowCraftingUI() {
        inventory = LocalPlayerRegistry.instance.inventory;
        blur.enabled = true;
        ArgonMain.instance.forceStationary = true;
        hud.SetActive(false);
        timeSinceActive = 0;
    }

    public void Deactivate() {
        if (timeSinceActive > 0.5f) gameObject.SetActive(false);
    }

    public void Crush (Collectables gemType)
    {
        // Dust gained per item depends on its tier: shard, gem or imbued gem. Any other type skips
        // the checks, keeps gain at 0 and still asks to consume one unit.
        int amount = inventory.GetResourceAmount(gemType);
        int gain = 0;

        if (gemType == Collectables.EMERALD_SHARD || gemType == Collectables.RUBY_SHARD || gemType == Collectables.DIAMOND_SHARD)
        {
            gain = dustFromShard;
            if (amount < 1)
            {
                CraftingErrors.instance.AddError("Requires 1 Shard!");
                return;
            }
        }
        else if (gemType == Collectables.EMERALD || gemType == Collectables.RUBY || gemType == Collectables.DIAMOND)
        {
            gain = dustFromGem;
            if (amount < 1)
            {
                CraftingErrors.instance.AddError("Requires 1 Gem!");
                return;
            }
        }
        else if (gemType == Collectables.IMBUED_EMERALD || gemType == Collectables.IMBUED_RUBY || gemType == Collectables.IMBUED_DIAMOND)
        {
            gain = dustFromImbued;
            if (amount < 1)
            {
                CraftingErrors.instance.AddError("Requires 1 Imbued Gem!");
                return;
            }
        }

        inventory.ConsumeResourceIfEnough(gemType, 1);
        inventory.GainResource(Collectables.SPIRIT_DUST, gain);
    }

    public void MergeShards(Collectables shard)
    {
        Collectables gemType;
        // Emerald and ruby shards map to their gems, and any other value maps to diamond.
        if (shard == Collectables.EMERALD_SHARD) gemType = Collectables.EMERALD;
        else if (shard == Collectables.RUBY_SHARD) gemType = Collectables.RUBY;
        else gemType = Collectables.DIAMOND;

        int amount = inventory.GetResourceAmount(shard);
        // With shardsPerGem at 25, 30 ruby shards become 5 shards and 1 ruby; 24 only raise the
        // error.
        if (amount < shardsPerGem)
        {
            CraftingErrors.instance.AddError("Requires " + shardsPerGem + " Shards!");
            return;
        }
        inventory.ConsumeResourceIfEnough(shard, shardsPerGem);
        inventory.GainResource(gemType, 1);
    }

    public void ImbueGem(Collectables gem)
    {
        Collectables imbued;
        if (gem == Collectables.EMERALD) imbued = Collectables.IMBUED_EMERALD;
        else if (gem == Collectables.RUBY) imbued = Collectables.IMBUED_RUBY;
        else imbued = Collectables.IMBUED_DIAMOND;

        int gemAmount = inventory.GetResourceAmount(gem);
        // The gem is checked before the dust, so a player lacking both sees only the gem error.
        if (gemAmount < 1)
        {
            CraftingErrors.instance.AddError("Requires 1 Gem!");
            return;
        }

        int amount = inventory.GetResourceAmount(Collectables.SPIRIT_DUST);
        if (amount < dustCostToImbue)
        {
            CraftingErrors.instance.AddError("Requires " + dustCostToImbue + " Spirit Dust!");
            return;
        }
        inventory.ConsumeResourceIfEnough(Collectables.SPIRIT_DUST, dustCostToImbue);
        inventory.ConsumeResourceIfEnough(gem, 1);
        inventory.GainResource(imbued, 1);
    }

    public void ShowGemAssignment()
    {
        // The target panel is shown before selection moves to its first selectable, and the other
        // panel is hidden after that.
        assignmentUI.SetActive(true);
        selectionManager.SetCurrentSelection(firstSelectedAssignment);
        craftingUI.SetActive(false);
    }

    public void ShowGemCrafting()
    {
        craftingUI.SetActive(true);
        selectionManager.SetCurrentSelection(firstSelectedCrafting);
        assignmentUI.SetActive(false);
    }
}
