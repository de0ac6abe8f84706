/*
 * Represents one slot in the crafting inventory grid. SetResource fills it from a PlayerResource
 * and picks full or faded colours depending on whether any are held. SetSelected sends the slot's
 * description, item options and use/craft instructions to CraftingUI. While the slot is selected,
 * Update moves the selection to a linked neighbour on a digital move after a 0.2 s delay. A press
 * instead starts crafting or forces use.
 */
using radium;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemUI : MonoBehaviour
{
    /// <summary>
    /// useable and craftable are only recomputed in SetSelected; Update reads them to decide what a
    /// press does.
    /// </summary>
    [HideInInspector]
    public bool useable;

    [HideInInspector]
    public bool craftable;

    public CraftingUI craftingUI;
    public Collectables type;
    public PlayerResource resource;
    public GameObject outline;

    public Image icon;
    public TextMeshProUGUI amountText;

    public int itemIndex;
    bool selected;
    /// <summary>
    /// Counts unscaled time, so it is independent of Time.timeScale. Because a newly selected
    /// neighbour restarts at 0, a held direction moves at most one slot every 0.2 s.
    /// </summary>
    float timeSinceSelected;

    public RectTransform rectTransform;

    public InventoryItemUI up;
    public InventoryItemUI down;
    public InventoryItemUI left;
    public InventoryItemUI right;

    public int row;
    public int col;
    Color selectedColor = Color.white;
    Color deselectedColor = Color.grey;

    InputControl input;

    void Awake()
    {
        input = InputControl.instance;
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if(!selected)
            return;

        timeSinceSelected += Time.unscaledDeltaTime;

        if(timeSinceSelected > 0.2f)
        {

            Vector2 move = input.GetDigitalMoveVector();

            // Only exact ±1 components count, and vertical wins over horizontal when both are set;
            // the return skips press handling for that frame.
            if(move.y == 1f)
            {
                SelectNeightbor(up);
                return;
            }
            else if(move.y == -1f)
            {
                SelectNeightbor(down);
                return;
            }
            else if(move.x == -1f)
            {
                SelectNeightbor(left);
                return;
            }
            else if(move.x == 1f)
            {
                SelectNeightbor(right);
                return;
            }
        }

        // Press handling runs on every selected frame, not just after the 0.2 s navigation delay.
        bool usePress = input.usePress || input.confirmPress || input.mouseLeftButtonPress;
        bool forceUse = input.mouseRightButtonPress;

        // A right click on a consumable uses it directly through ForceUseItem; a use, confirm or
        // left-click press on a usable or craftable item opens crafting instead.
        if(useable && forceUse)
        {
            craftingUI.ForceUseItem(resource);
        }
        else if (useable || craftable)
        {
            if(usePress)
            {
                craftingUI.StartCrafting(); 
            }
        }
    }

    public void SetResource(CraftingUI crafting, PlayerResource inResource)
    {
        craftingUI = crafting;
        resource = inResource;

        // With none held, the grey icon and grey colours are used, fading from alpha 0.8 when
        // selected to 0.2 otherwise; held items stay opaque white in both states.
        icon.sprite = resource.amount > 0 ? resource.icon : resource.greyIcon;

        if(resource.amount > 0)
        {
            selectedColor = Color.white;
            deselectedColor = Color.white;

            selectedColor.a = 1f;
            deselectedColor.a = 1f;
        }
        else
        {
            selectedColor = Color.grey;
            deselectedColor = Color.grey;

            selectedColor.a = 0.8f;
            deselectedColor.a = 0.2f;   
        }

        icon.color = deselectedColor;
        amountText.text = resource.amount.ToString();

        // While the inventory has focus, a refresh reapplies the selection state, so a selected
        // slot sends its description and instructions again.
        if(craftingUI.inventorySelected)
        {
            if(selected)
                SetSelected();
            else 
                SetUnSelected();
        }
    }

    public void SelectNeightbor(InventoryItemUI neighbor)
    {
        neighbor.SetSelected();
        SetUnSelected();
    }

    public void SetSelected()
    {
        // A slot that has never received SetResource has no CraftingUI and ignores selection.
        if(craftingUI == null)
        {
            return;
        }

        outline.SetActive(true);
        icon.color = selectedColor;
        craftingUI.ReloadItemOptions(resource);
        craftingUI.lastSelectedItem = itemIndex;
        craftingUI.SetDescription(resource.GetDescription());
        craftingUI.SetItemLabel(resource.label);

        string primaryInstruction = string.Empty;
        string secondaryInstruction = "I do not have any of these.";

        useable = resource.consumable;
        // craftable is set when CraftingUI reports at least one recipe for this type.
        craftable = craftingUI.GetNumRecipes(resource.type) > 0;

        if(useable && craftable)
        {
            secondaryInstruction = "I can use or craft this item.";
            primaryInstruction = "Use or Craft";
        }
        else if(useable && !craftable)
        {
            secondaryInstruction = "I can use this item.";
            primaryInstruction = "Use";
        }
        else if(craftable && !useable)
        {
            secondaryInstruction = "I can craft with this item.";
            primaryInstruction = "Craft";
        }
        else if(resource.type == Collectables.NIGHTMARE)
        {
            secondaryInstruction = "This is only used if I die.";
        }

        craftingUI.SetInventoryInstructions(primaryInstruction, secondaryInstruction, useable, craftable);
        selected = true;
        timeSinceSelected = 0f;
    }

    public void SetUnSelected()
    {
        icon.color = deselectedColor;
        outline.SetActive(false);
        selected = false;
    }
}
