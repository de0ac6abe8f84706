/*
 * Represents one entry in the crafting panel, set up as either a recipe to build or a resource to
 * use. SetSelected highlights the entry and reports its title, instructions and whether it can be
 * built or used to CraftingUI, with green or red colour and outline. SetUnSelected dims it. While
 * selected and the inventory lacks focus, Update turns a press into an attempt to use or build,
 * and cancel returns focus to the inventory.
 */
using radium;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeItem : MonoBehaviour
{
    public CraftingUI craftingUI;
    public GameObject yesOutline;
    public GameObject noOutline;
    public Image bg;
    public GameObject craft;
    public GameObject use;

    [HeaderAttribute("Craft Item")]
    public CraftingRecipe recipe;
    public Image inputAIcon;
    public TextMeshProUGUI inputALabelText;
    public Image inputBIcon;
    public TextMeshProUGUI inputBLabelText;
    public TextMeshProUGUI outputText;
    public Image outputIcon;

    [HeaderAttribute("Use Item")]
    public PlayerResource resource;
    public bool useable;
    public Color bgSelectedColor;
    public Color bgDeselectedColor;

    Color selectedColor = Color.white;
    Color deselectedColor = Color.grey;

    bool selected;
    float timeSelected;
    RectTransform rectTransform;
    InputControl input;

    void Awake()
    {
        // Unselected icons stay grey at alpha 0.8.
        deselectedColor.a = 0.8f;
        rectTransform = GetComponent<RectTransform>();
        input = InputControl.instance;
    }

    void Update()
    {
        if(craftingUI.inventorySelected || !selected)
            return;

        timeSelected += Time.unscaledDeltaTime;

        // For the first 0.1 s of unscaled time after selection, presses and cancel do nothing.
        if(timeSelected > 0.1f)
        {
            bool overRect =  RectTransformUtility.RectangleContainsScreenPoint(rectTransform, input.mousePosition);
            // Use and confirm presses act wherever the mouse is; only a left click has to be over
            // this entry.
            if((overRect && input.mouseLeftButtonPress) || input.usePress || input.confirmPress)
            {
                if(useable)
                {
                    craftingUI.TryUseItem(resource);
                }
                else
                {
                    craftingUI.TryBuildRecipe(recipe);
                }
            }
            else if (input.cancelPress)
            {
                craftingUI.SelectInventory();
            }
        }
    }

    public void SetUseable(CraftingUI ui, PlayerResource inResource)
    {
        use.SetActive(true);
        craft.SetActive(false);

        resource = inResource;
        craftingUI = ui;
        useable = true;
    }

    public void SetRecipe(CraftingUI ui, CraftingRecipe r)
    {
        use.SetActive(false);
        craft.SetActive(true);

        recipe = r;
        craftingUI = ui;
        useable = false;
    }

    public void SetSelected()
    {
        // timeSelected restarts only on a fresh selection, so calling SetSelected again to refresh
        // the entry keeps the input delay running.
        if(!selected)
            timeSelected = 0f;

        selected = true;

        // With the inventory focused, the entry ends up unselected, since SetUnSelected clears the
        // flag just set.
        if(craftingUI.inventorySelected)
        {
            SetUnSelected();
            return;
        }

        bg.color = bgSelectedColor;

        string title;
        string instructions;
        bool buildable;

        // The recipe branch brightens the three icons; a use entry leaves them at the unselected
        // colour.
        if(recipe != null)
        {
            inputAIcon.color = selectedColor;
            inputBIcon.color = selectedColor;
            outputIcon.color = selectedColor;
            title = "Craft Item";
            instructions = recipe.GetRecipeInstructions();
            buildable = recipe.CanBeBuilt();
        }
        else
        {
            title = "Use Item";
            instructions = resource.GetUsingInstructions();
            buildable = resource.CanBeUsed();
        }

        // Exactly one outline shows, chosen by whether the entry can be built or used.
        noOutline.SetActive(!buildable);
        yesOutline.SetActive(buildable);

        Color c = buildable ? Color.green : Color.red;
        craftingUI.SetCraftingInstructions(title, instructions, c, buildable);

    }

    public void SetUnSelected()
    {
        // Hides both outlines as well.
        selected = false;

        inputAIcon.color = deselectedColor;
        inputBIcon.color = deselectedColor;
        outputIcon.color = deselectedColor;
        bg.color = bgDeselectedColor;

        yesOutline.SetActive(false);
        noOutline.SetActive(false);
    }
}
