// The level scene's part for items, which BuildLevel adds after the player: the pickups, loot and
// chests (host/Prefabs/ItemPrefabs.cs), the interactable panel's text, the crafting screen on
// ArgonMain's crafting panel with its four tabs (inventory and recipes, map, character, spell book),
// and the HUD's compass.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    static readonly string[] craftingTabs = { "Inventory", "Map", "Character", "Spells" };

    static partial void BuildLevelItems()
    {
        // The item prefabs are registered before anything else in this part.
        ItemPrefabs.Register();
        // A path that starts with "/" matches only a root object named ArgonMain. If there is
        // none, Find returns null and the GetComponent call throws.
        var main = GameObject.Find("/ArgonMain").GetComponent<ArgonMain>();
        // Adds an empty "Text" label under the interactable panel, so the panel has a text to
        // write into.
        Label("Text", main.interactablePanel.transform, "");

        // The HUD's compass strip, turned by the view's heading.
        Transform hud = main.hudPanel.transform;
        var compass = UI("Compass", hud).AddComponent<GameCompass>();
        // The compass follows the main camera's transform. DescribeItems later reads that
        // transform's Y rotation as the heading.
        compass.playerObject = GameObject.Find("/Main Camera").transform;
        // The strip's RectTransform is what the compass moves. DescribeItems reports its anchored
        // X position next to the heading.
        compass.rotationObject = UI("Strip", compass.transform).GetComponent<RectTransform>();

        BuildCrafting(main);
    }

    static ArgonSelectable Selectable(string name, Transform parent, bool active = true)
    {
        return UI(name, parent, active).AddComponent<ArgonSelectable>();
    }

    static ArgonInstructionText Instruction(string name, Transform parent, string action)
    {
        var i = UI(name, parent).AddComponent<ArgonInstructionText>();
        i.actionName = action;
        i.keyText = Label("Key", i.transform, "");
        i.labelText = Label("Label", i.transform, "");
        return i;
    }

    // The crafting screen: CraftingUI and its selection manager on the panel, the tab titles, and a
    // panel a tab in the order of CraftingUI.Tab.
    static void BuildCrafting(ArgonMain main)
    {
        GameObject panel = main.craftingPanel;
        // The panel is switched off before its components are added. Unity does not run Awake on
        // components of an inactive object, so CraftingUI gets every field set here before it
        // wakes, which happens the first time the panel is opened.
        panel.SetActive(false);
        // the selection manager first, so that a question's cancel reaches it before CraftingUI reads the
        // same cancel as closing the screen
        var selection = panel.AddComponent<ArgonSelectionManager>();
        var ui = panel.AddComponent<CraftingUI>();
        ui.selectionManager = selection;
        ui.tabsPanel = UI("Tabs", panel.transform);
        ui.craftingView = UI("View", panel.transform);
        // Yellow marks the selected list entry and grey marks the others.
        ui.selectedListColor = new Color(0.98f, 0.815f, 0f);
        ui.deselectedListColor = Color.grey;
        // All three arrays have one entry per craftingTabs name, so a given index means the same
        // tab in each: 0 Inventory, 1 Map, 2 Character, 3 Spells.
        ui.tabTitles = new TextMeshProUGUI[craftingTabs.Length];
        ui.tabPanels = new GameObject[craftingTabs.Length];
        ui.tabSelectables = new ArgonSelectable[craftingTabs.Length];
        for (int i = 0; i < craftingTabs.Length; i++)
        {
            ui.tabTitles[i] = Label(craftingTabs[i] + "Title", ui.tabsPanel.transform, craftingTabs[i]);
            // Each title's click calls SetTab with that title's own index, so clicking "Map"
            // passes 1.
            EngineHost.Wire(ui.tabTitles[i].gameObject.AddComponent<ArgonClickableButton>().onClick, ui, "SetTab", i);
            // Each tab's panel goes under the view and takes the tab's bare name, for example
            // "Map", while its title is named "MapTitle".
            ui.tabPanels[i] = UI(craftingTabs[i], ui.craftingView.transform);
        }
        // the spirit dust count over the tabs
        var dust = Label("SpiritDust", ui.tabsPanel.transform, "0");
        dust.gameObject.AddComponent<AnimatedNumerals>();
        // The counter follows SPIRIT_DUST, which is not the same entry as
        // SPIRIT_DUST_COLLECTED_TOTAL on the ending page.
        dust.gameObject.AddComponent<CollectableAmountText>().type = Collectables.SPIRIT_DUST;
        ui.confirmClip = EngineHost.Clip("sounds/ui/confirm", 0.3f); // art
        ui.cancelItemClip = EngineHost.Clip("sounds/ui/cancel", 0.3f); // art
        ui.craftedItemClip = EngineHost.Clip("sounds/ui/crafted", 0.5f); // art
        ui.eatItemClip = EngineHost.Clip("sounds/player/eat", 0.5f); // art
        ui.firstGemClip = EngineHost.Clip("sounds/ui/first_gem", 0.5f); // art
        ui.secondGemClip = EngineHost.Clip("sounds/ui/second_gem", 0.5f); // art

        // Inventory: the grid of cells (a cell is copied from the template) and the recipe list.
        Transform tab = ui.tabPanels[0].transform;
        // The inventory selectable is also the inventory tab's entry in tabSelectables.
        ui.inventorySelectable = Selectable("Inventory", tab);
        ui.tabSelectables[0] = ui.inventorySelectable;
        ui.inventoryCanvas = ui.inventorySelectable.gameObject.AddComponent<CanvasGroup>();
        ui.inventoryGrid = UI("Grid", ui.inventorySelectable.transform);
        // The cell template is built through the callback given to EngineHost.Prefab, rather than
        // in this scene. Every cell has an outline, an icon, an amount text and its own
        // ArgonSelectable.
        ui.inventoryItem = EngineHost.Prefab("InventoryItem", p =>
        {
            p.AddComponent<RectTransform>();
            var cell = p.AddComponent<InventoryItemUI>();
            p.AddComponent<ArgonSelectable>();
            cell.outline = UI("Outline", p.transform);
            cell.icon = UI("Icon", p.transform).AddComponent<Image>();
            cell.amountText = Label("Amount", p.transform, "");
        });
        // The recipe list has its own selectable and CanvasGroup, sitting next to the inventory
        // grid inside the same tab.
        ui.recipeSelectable = Selectable("Recipes", tab);
        ui.recipeCanvas = ui.recipeSelectable.gameObject.AddComponent<CanvasGroup>();
        Transform recipes = ui.recipeSelectable.transform;
        ui.recipeTitle = Label("Title", recipes, "Recipes");
        ui.recipeBG = UI("Background", recipes).AddComponent<Image>();
        ui.recipeList = UI("List", recipes).AddComponent<ArgonScrollList>();
        ui.recipeList.content = UI("Content", ui.recipeList.transform).GetComponent<RectTransform>();
        // The list clones this row template. Each row has a background whose colour changes with
        // selection, yes and no outlines, a "Use Item" part and a craft part.
        ui.recipeList.itemPrefab = EngineHost.Prefab("RecipeItem", p =>
        {
            p.AddComponent<RectTransform>();
            p.AddComponent<ArgonScrollListItem>();
            var row = p.AddComponent<RecipeItem>();
            row.bg = p.AddComponent<Image>();
            row.bgSelectedColor = Color.white;
            row.bgDeselectedColor = Color.grey;
            row.yesOutline = UI("Yes", p.transform);
            row.noOutline = UI("No", p.transform);
            row.use = UI("Use", p.transform);
            Label("Text", row.use.transform, "Use Item");
            row.craft = UI("Craft", p.transform);
            // Input A, input B and the output all sit under the craft part, each an image with a
            // text child.
            row.inputAIcon = UI("InputA", row.craft.transform).AddComponent<Image>();
            row.inputALabelText = Label("Text", row.inputAIcon.transform, "");
            row.inputBIcon = UI("InputB", row.craft.transform).AddComponent<Image>();
            row.inputBLabelText = Label("Text", row.inputBIcon.transform, "");
            row.outputIcon = UI("Output", row.craft.transform).AddComponent<Image>();
            row.outputText = Label("Text", row.outputIcon.transform, "");
        });
        ui.craftWarningText = Label("Warning", recipes, "");
        ui.craftingButtons = UI("Buttons", recipes);
        ui.itemLabel = Label("ItemLabel", tab, "");
        ui.description = Label("Description", tab, "");
        ui.instructionsText = Label("Instructions", tab, "");
        // The instruction for the "Use" action. Its key and label texts start empty.
        ui.useText = Instruction("UseInstruction", tab, "Use");
        // CraftingUI gets both the instruction component and its object, which are the same
        // object.
        ui.useInstruction = ui.useText.gameObject;
        ui.cancelText = Instruction("CancelInstruction", tab, "Cancel");
        ui.cancelInstruction = ui.cancelText.gameObject;

        // The confirmations that replace the tabs while they ask.
        ui.confirmRecipeView = UI("ConfirmRecipe", panel.transform, false);
        ui.confirmCraftingSelectable = Selectable("Confirm", ui.confirmRecipeView.transform);
        // Confirming a recipe calls CraftRecipe and cancelling it calls ExitCraftingConfirmation.
        // The using confirmation below follows the same pattern with UseSelectedItem and
        // ExitUsingConfirmation.
        EngineHost.Wire(ui.confirmCraftingSelectable.onClick, ui, "CraftRecipe");
        EngineHost.Wire(ui.confirmCraftingSelectable.onCancel, ui, "ExitCraftingConfirmation");
        ui.confirmRecipeText = Label("Text", ui.confirmRecipeView.transform, "");
        ui.confirmCostText = Label("Cost", ui.confirmRecipeView.transform, "");
        ui.confirmUsingView = UI("ConfirmUsing", panel.transform, false);
        ui.confirmUsingSelectable = Selectable("Confirm", ui.confirmUsingView.transform);
        EngineHost.Wire(ui.confirmUsingSelectable.onClick, ui, "UseSelectedItem");
        EngineHost.Wire(ui.confirmUsingSelectable.onCancel, ui, "ExitUsingConfirmation");
        ui.confirmUsingText = Label("Text", ui.confirmUsingView.transform, "");

        // Map: MapManager's map and fog images, with the player's icon over them.
        tab = ui.tabPanels[1].transform;
        // The map tab has no inner control, so its panel object itself becomes its selectable.
        ui.tabSelectables[1] = tab.gameObject.AddComponent<ArgonSelectable>();
        var map = GameObject.Find("/MapManager").GetComponent<MapManager>();
        var viewer = tab.gameObject.AddComponent<MapViewer>();
        viewer.mapRectTransform = map.mapImage.rectTransform;
        // The map image is resized to 512 by 512 before the fog copies its size. Because of that
        // order, the fog ends up exactly as large as the map and covers it.
        viewer.mapRectTransform.sizeDelta = new Vector2(512f, 512f);
        // Both images move from MapManager into the tab. Passing false keeps their local layout
        // values, so they are not shifted to hold their old world positions.
        map.mapImage.transform.SetParent(tab, false);
        map.fogImage.transform.SetParent(tab, false);
        map.fogImage.rectTransform.sizeDelta = viewer.mapRectTransform.sizeDelta;
        // The player's icon is a child of the map image, so it moves with the map. DescribeItems
        // reports its anchored position within the map's width.
        viewer.playerIcon = UI("PlayerIcon", map.mapImage.transform).GetComponent<RectTransform>();

        // Character: the amulets and the effects, each cell copied from the template.
        tab = ui.tabPanels[2].transform;
        var character = tab.gameObject.AddComponent<CharacterUI>();
        character.craftingUI = ui;
        // CharacterUI and the crafting screen share one ArgonSelectable, the one on the tab's own
        // object.
        character.inventorySelectable = tab.gameObject.AddComponent<ArgonSelectable>();
        ui.tabSelectables[2] = character.inventorySelectable;
        character.itemLabel = Label("ItemLabel", tab, "");
        character.description = Label("Description", tab, "");
        character.amuletGrid = UI("Amulets", tab).transform;
        character.passiveEffectsGrid = UI("Effects", tab).transform;
        character.characterItem = EngineHost.Prefab("CharacterItem", p =>
        {
            p.AddComponent<RectTransform>();
            var cell = p.AddComponent<CharacterItemUI>();
            cell.outline = UI("Outline", p.transform);
            cell.icon = UI("Icon", p.transform).AddComponent<Image>();
        });

        // The spell book is built on the fourth tab panel.
        BuildSpellBook(ui, ui.tabPanels[3].transform);
    }

    // The spell book: a button a spell (a row a school, as SpellType orders them), the wands, the
    // texts of the selected spell and the confirmation of an upgrade.
    static void BuildSpellBook(CraftingUI ui, Transform tab)
    {
        var book = tab.gameObject.AddComponent<SpellBook>();
        // The spell book uses the crafting screen's selection manager and tab strip instead of
        // creating its own.
        book.selectionManager = ui.selectionManager;
        book.tabsPanel = ui.tabsPanel;
        book.mainSpellPanel = UI("Spells", tab);
        Transform spells = book.mainSpellPanel.transform;
        book.spellNameText = Label("SpellName", spells, "");
        book.magicSchoolText = Label("School", spells, "");
        book.descriptionText = Label("Description", spells, "");
        book.level2Text = Label("Level2", spells, "");
        book.level3Text = Label("Level3", spells, "");
        book.instructionsText = Label("Instructions", spells, "");
        var wands = new[] { book.radiantStalk = new WandIcon(), book.vitalTwig = new WandIcon(), book.charredSwitch = new WandIcon() };
        var wandTypes = new[] { Collectables.RADIANT_STALK, Collectables.VITAL_TWIG, Collectables.CHARRED_SWITCH };
        for (int i = 0; i < wands.Length; i++)
        {
            // The enum name in lower case gives both the object's name and the sprite paths. For
            // example, RADIANT_STALK becomes "radiant_stalk", which loads
            // "inventory_icons/radiant_stalk" and "inventory_icons/grey/radiant_stalk".
            string name = wandTypes[i].ToString().ToLowerInvariant();
            wands[i].wandType = wandTypes[i];
            wands[i].image = UI(name, spells).AddComponent<Image>();
            wands[i].colorIcon = Resources.Load<Sprite>("inventory_icons/" + name); // art
            wands[i].greyIcon = Resources.Load<Sprite>("inventory_icons/grey/" + name); // art
        }
        var buttons = new ArgonSelectable[SpellType.NUM_SPELLS];
        for (int i = 0; i < buttons.Length; i++)
        {
            // Spaces are removed from each spell's name to form the object's name, so a name like
            // "Fire Ball" becomes "FireBall".
            buttons[i] = Selectable(SpellType.names[i].Replace(" ", ""), spells);
            var gem = buttons[i].gameObject.AddComponent<AssignImbuedGemButton>();
            gem.spellBook = book;
            gem.spell = new SpellType(i);
            gem.icon = buttons[i].gameObject.AddComponent<Image>();
            gem.frame = UI("Frame", buttons[i].transform).AddComponent<Image>();
            gem.locked = UI("Locked", buttons[i].transform).AddComponent<Image>();
            gem.spellNameText = Label("Name", buttons[i].transform, "");
            gem.spellLevelText = Label("Level", buttons[i].transform, "");
        }
        for (int i = 0; i < buttons.Length; i++)
        {
            // Each button is placed in a three-wide grid: i = 4 gives row 1 and column 1. Left and
            // right wrap within the row, so button 3 goes left to 5 and right to 4. With nine
            // buttons, 4 goes left to 3 and right to 5, up to (4+6)%9 = 1 and down to 7. The row
            // arithmetic stays inside the array only when the count is a multiple of three.
            int row = i / 3, col = i % 3;
            buttons[i].left = buttons[row * 3 + (col + 2) % 3];
            buttons[i].right = buttons[row * 3 + (col + 1) % 3];
            // Adding six and wrapping moves two rows forward, which is one row back only when
            // there are exactly three rows.
            buttons[i].up = buttons[(i + 6) % buttons.Length];
            buttons[i].down = buttons[(i + 3) % buttons.Length];
        }
        // Opening the spell tab starts on the first spell's button.
        ui.tabSelectables[3] = buttons[0];

        book.confirmSpellAssignmentPanel = UI("ConfirmSpell", tab);
        book.confirmSpellSelectable = Selectable("Confirm", book.confirmSpellAssignmentPanel.transform);
        // Confirming calls UpgradeSpell and cancelling calls ExitUpgradeSpellConfirmation on the
        // spell book.
        EngineHost.Wire(book.confirmSpellSelectable.onClick, book, "UpgradeSpell");
        EngineHost.Wire(book.confirmSpellSelectable.onCancel, book, "ExitUpgradeSpellConfirmation");
        book.confirmSpellText = Label("Text", book.confirmSpellAssignmentPanel.transform, "");
        book.firstGemClip = EngineHost.Clip("sounds/ui/first_gem", 0.5f); // art
        book.secondGemClip = EngineHost.Clip("sounds/ui/second_gem", 0.5f); // art
        book.disabledClip = EngineHost.Clip("sounds/ui/disabled", 0.3f); // art
        book.confirmClip = EngineHost.Clip("sounds/ui/confirm", 0.3f); // art
    }

    // What the item parts show besides their texts: the crafting tab, the inventory's counts and
    // the selected cell, the map's explored share and the player's icon, and the HUD's compass,
    // target bar and pain.
    static partial void DescribeItems(List<string> lines)
    {
        ArgonMain main = ArgonMain.instance;
        // Nothing is described before ArgonMain and its player exist.
        if (main == null || main.player == null) return;
        var ui = main.craftingPanel.GetComponent<CraftingUI>();
        // While the crafting panel is shown anywhere in the hierarchy, only that panel is
        // described. The return at the end of this branch skips the HUD.
        if (main.craftingPanel.activeInHierarchy)
        {
            // currentTab indexes craftingTabs, so tab 2 prints "crafting tab: Character".
            lines.Add("crafting tab: " + craftingTabs[ui.currentTab]);
            if (ui.currentTab == 0)
            {
                var cells = ui.inventoryGrid.GetComponentsInChildren<InventoryItemUI>();
                // Only cells that hold a resource with a positive amount are listed, for example
                // "inventory: Apple 3, Stick 1". Cells that are empty or at zero are left out, and
                // no cells gives "inventory: ".
                lines.Add("inventory: " + string.Join(", ", cells.Where(c => c.resource != null && c.resource.amount > 0)
                    .Select(c => c.resource.label + " " + c.resource.amount)));
                // lastSelectedItem counts from 0 and is shown counting from 1, so index 0 in a
                // 20-cell grid prints "1 of 20".
                lines.Add("inventory cell: " + (ui.lastSelectedItem + 1) + " of " + cells.Length);
            }
            if (ui.currentTab == 1)
            {
                var viewer = ui.tabPanels[1].GetComponent<MapViewer>();
                Texture2D fog = MapManager.instance.fogImage.sprite?.texture;
                // A fog image with no sprite counts as 0 of 0. Otherwise any pixel whose alpha is
                // below 1 counts as explored: a 4 by 4 fog with 5 such pixels gives "explored 5 of
                // 16 cells".
                int clear = fog == null ? 0 : fog.GetPixels().Count(c => c.a < 1f);
                Vector2 at = viewer.playerIcon.anchoredPosition;
                // The line gives the icon's anchored position against the map's width, and the
                // icon's Z rotation as "turned".
                lines.Add("map: explored " + clear + " of " + (fog == null ? 0 : fog.width * fog.height) + " cells; player at ("
                    + at.x.ToString("0") + ", " + at.y.ToString("0") + ") of " + viewer.mapRectTransform.sizeDelta.x.ToString("0")
                    + ", turned " + viewer.playerIcon.rotation.eulerAngles.z.ToString("0"));
            }
            // The character line lists the labels of resources with a positive amount, without
            // their counts.
            if (ui.currentTab == 2)
                lines.Add("character: " + string.Join(", ", ui.tabPanels[2].GetComponentsInChildren<CharacterItemUI>()
                    .Where(c => c.resource != null && c.resource.amount > 0).Select(c => c.resource.label)));
            return;
        }
        ArgonHUD hud = ArgonHUD.instance;
        // The HUD line is written only while the HUD panel is active in the hierarchy.
        if (hud == null || !hud.hudPanel.activeInHierarchy) return;
        var compass = hud.hudPanel.GetComponentInChildren<GameCompass>();
        string line = "HUD compass: heading " + Mathf.RoundToInt(compass.playerObject.eulerAngles.y) + ", strip at "
            + compass.rotationObject.anchoredPosition.x.ToString("0");
        // The target's health is shown as a whole percent: 30 of 120 hit points gives 25%. It is
        // added only while the target bar is visible and a target is set.
        if (hud.targetHealthBarBg.activeSelf && hud.currentTarget != null)
            line += "; target " + hud.currentTarget.name + " " + Mathf.RoundToInt(100f * hud.currentTarget.damageable.hitPoints / hud.currentTarget.damageable.maxHitPoints) + "%";
        // Pain and low health appear only while their fades are above zero, each written with two
        // decimals, for example "pain 0.35".
        if (hud.painFadeObj.alpha > 0f) line += "; pain " + hud.painFadeObj.alpha.ToString("0.00");
        if (hud.lowHealthFadeObj.alpha > 0f) line += "; low health " + hud.lowHealthFadeObj.alpha.ToString("0.00");
        lines.Add(line);
    }
}
