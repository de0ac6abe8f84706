/*
 * Drives the crafting menu, a tabbed view whose inventory tab shows a fixed 6x6 grid of item cells
 * beside a recipe list for the chosen item. Awake files every recipe under both of its inputs, and
 * the grid is built the first time SelectInventory reloads it, with each cell linked to its four
 * neighbours and wrapping at the edges. Focus moves between the grid (SelectInventory) and the
 * recipe list (StartCrafting). The confirm dialogs for crafting or using an item hide the tabs and
 * push a selectable onto the shared selection stack, and the matching Exit method pops it.
 * Crafting and item use change the local player's inventory, then reload the grid and return focus
 * to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class CraftingUI : MonoBehaviour {
    /// <summary>
    /// True while the item grid has focus and false while the recipe list does; Update handles
    /// mouse hover and exiting only in the first state.
    /// </summary>
    [HideInInspector] public bool inventorySelected = true;

    /// <summary>
    /// Grid layout in anchored UI units: the first cell sits at (62.5, -62.5), each row steps 130
    /// down and each column 130 right, so row 2, col 3 lands at (452.5, -322.5).
    /// </summary>
    Vector2 baseOffset = Vector3.right * 62.5f + Vector3.down * 62.5f;
    Vector2 rowOffset = Vector3.down * 130.0f;
    Vector2 colOffset = Vector3.right * 130.0f;

    /// <summary>
    /// Tab indices into tabPanels.
    /// </summary>
    public enum Tab { INVENTORY, MAP, CHARACTER, SPELLS }

    [Header("Tab View")]
    public TextMeshProUGUI[] tabTitles;
    /// <summary>
    /// Selectable that gets focus when each tab is shown; InitInventory replaces the INVENTORY
    /// entry with the first grid cell once the grid exists.
    /// </summary>
    public ArgonSelectable[] tabSelectables;
    public GameObject[] tabPanels;
    /// <summary>
    /// Index into tabPanels, kept in range by SetTab and NextTab.
    /// </summary>
    public int currentTab;
    public ArgonSelectionManager selectionManager;

    [Header ("Instructions")]
    public GameObject useInstruction;
    public GameObject cancelInstruction;
    public ArgonInstructionText useText;
    public ArgonInstructionText cancelText;
    public TextMeshProUGUI instructionsText;

    [Header ("Inventory")]
    public ArgonSelectable inventorySelectable;
    public CanvasGroup inventoryCanvas;
    public GameObject inventoryGrid;
    public GameObject inventoryItem;
    /// <summary>
    /// Grid cells in creation order, so a cell's itemIndex equals its position here, which is row *
    /// 6 + col for the layout in InitInventory.
    /// </summary>
    List<InventoryItemUI> items;
    bool inventoryInitialized;
    /// <summary>
    /// Seconds since SelectInventory gave focus to the grid; exiting by cancel or map toggle waits
    /// until this passes 0.2.
    /// </summary>
    float timeInventorySelected = 0.0f;
    /// <summary>
    /// Index into items of the cell that SelectInventory highlights each time it runs.
    /// </summary>
    [HideInInspector] public int lastSelectedItem;

    [Header ("Recipes")]
    public CanvasGroup recipeCanvas;
    public TextMeshProUGUI recipeTitle;
    public ArgonSelectable recipeSelectable;
    public ArgonScrollList recipeList;
    public Image recipeBG;
    public Color selectedListColor;
    public Color deselectedListColor;
    public TextMeshProUGUI craftWarningText;
    public TextMeshProUGUI description;
    public TextMeshProUGUI itemLabel;
    public GameObject craftingButtons;

    [Header ("Confirm Screens")]
    public GameObject tabsPanel;
    public GameObject craftingView;

    public GameObject confirmRecipeView;
    public GameObject confirmUsingView;

    [Header ("Confirm Crafting")]
    public AudioClip confirmClip;
    public ArgonSelectable confirmCraftingSelectable;
    public TextMeshProUGUI confirmRecipeText;
    public TextMeshProUGUI confirmCostText;
    public CraftingRecipe selectedRecipe;

    [Header ("Confirm Using")]
    public ArgonSelectable confirmUsingSelectable;
    public TextMeshProUGUI confirmUsingText;
    public PlayerResource selectedItem;

    [Header ("Audio")]
    public AudioClip cancelItemClip;
    public AudioClip craftedItemClip;
    public AudioClip eatItemClip;
    public AudioClip firstGemClip;
    public AudioClip secondGemClip;

    PlayerInventory inventory;
    InputControl input;
    /// <summary>
    /// Unscaled seconds since OnEnable; Update ignores all input for the first 0.05 of them.
    /// </summary>
    float timeActive;

    /// <summary>
    /// Maps each collectable to every recipe that uses it as either input, so one recipe appears
    /// under two keys.
    /// </summary>
    public Dictionary<Collectables, List<CraftingRecipe>> recipes;

    void Awake() {
        input = InputControl.instance;

        // This local list hides the recipeList scroll-list field for the rest of Awake.
        List<CraftingRecipe> recipeList = new List<CraftingRecipe>();
        AddAllRecipes(recipeList);
        recipes = new Dictionary<Collectables, List<CraftingRecipe>>();
        for (int i = 0; i < recipeList.Count; i++) {
            CraftingRecipe rec = recipeList[i];
            // A recipe is added once under inputA and once under inputB; the diamond recipe, for
            // example, is listed under both DIAMOND_SHARD and SPIRIT_DUST.
            if (!recipes.ContainsKey(rec.inputA)) recipes[rec.inputA] = new List<CraftingRecipe>();
            recipes[rec.inputA].Add(rec);
            if (!recipes.ContainsKey(rec.inputB)) recipes[rec.inputB] = new List<CraftingRecipe>();
            recipes[rec.inputB].Add(rec);
        }
    }

    void InitInventory() {
        // ReloadInventory calls this every time, so this guard keeps the cells from being built
        // more than once.
        if (inventoryInitialized) return;
        items = new List<InventoryItemUI>();

        // Six rows of six; the row and column given here decide both the cell's screen position
        // and its navigation links.
        AddNewInventoryItem (0, 0, Collectables.DIAMOND_SHARD);
        AddNewInventoryItem (0, 1, Collectables.DIAMOND);
        AddNewInventoryItem (0, 2, Collectables.IMBUED_DIAMOND);
        AddNewInventoryItem (0, 3, Collectables.RADIANT_STALK);
        AddNewInventoryItem (0, 4, Collectables.VITAL_TWIG);
        AddNewInventoryItem (0, 5, Collectables.CHARRED_SWITCH);

        AddNewInventoryItem (1, 0, Collectables.EMERALD_SHARD);
        AddNewInventoryItem (1, 1, Collectables.EMERALD);
        AddNewInventoryItem (1, 2, Collectables.IMBUED_EMERALD);
        AddNewInventoryItem (1, 3, Collectables.MANA);
        AddNewInventoryItem (1, 4, Collectables.ADAMANT);
        AddNewInventoryItem (1, 5, Collectables.FLAMESTONE);

        AddNewInventoryItem (2, 0, Collectables.RUBY_SHARD);
        AddNewInventoryItem (2, 1, Collectables.RUBY);
        AddNewInventoryItem (2, 2, Collectables.IMBUED_RUBY);
        AddNewInventoryItem (2, 3, Collectables.SPIRIT_DUST);
        AddNewInventoryItem (2, 4, Collectables.BITUMEN);
        AddNewInventoryItem (2, 5, Collectables.SHIP_FUEL);

        AddNewInventoryItem (3, 0, Collectables.RIPE_COB);
        AddNewInventoryItem (3, 1, Collectables.WILD_BULB);
        AddNewInventoryItem (3, 2, Collectables.JUICY_ROOT);
        AddNewInventoryItem (3, 3, Collectables.SQUASH);
        AddNewInventoryItem (3, 4, Collectables.PUFFED_BEANS);
        AddNewInventoryItem (3, 5, Collectables.SCORCHED_PEPPER);

        AddNewInventoryItem (4, 0, Collectables.BLOODCAP);
        AddNewInventoryItem (4, 1, Collectables.BRINY_MOSS);
        AddNewInventoryItem (4, 2, Collectables.LUCENT_CHERRY);
        AddNewInventoryItem (4, 3, Collectables.PEPPY_ACORN);
        AddNewInventoryItem (4, 4, Collectables.GURGLEWEED);
        AddNewInventoryItem (4, 5, Collectables.RYE);

        AddNewInventoryItem (5, 0, Collectables.SILKEN_WEB);
        AddNewInventoryItem (5, 1, Collectables.HORIKS_CROWN);
        AddNewInventoryItem (5, 2, Collectables.PUTRID_BILE);
        AddNewInventoryItem (5, 3, Collectables.GOLDEN_SHACKLES);
        AddNewInventoryItem (5, 4, Collectables.NIGHTMARE);
        AddNewInventoryItem (5, 5, Collectables.ANCIENT_SCROLL);
        
        // 5 and 5 are the last row and column of the grid above and must change if the grid size
        // does.
        ConnectAllItemsToEachOther (5, 5);
        // Points the inventory tab's selectable at the top-left cell, so tab focus lands on a real
        // grid item.
        tabSelectables[(int)Tab.INVENTORY] = items[0].GetComponent<ArgonSelectable>();
        inventoryInitialized = true;
    }

    InventoryItemUI AddNewInventoryItem (int row, int col, Collectables type) {
        // The copy is activated explicitly, and SetParent with false keeps its local layout, so
        // the anchored position set next is measured within the grid.
        GameObject newItem = GameObject.Instantiate (inventoryItem);
        newItem.SetActive (true);
        newItem.transform.SetParent (inventoryGrid.transform, false);
        newItem.GetComponent<RectTransform>().anchoredPosition = baseOffset + row * rowOffset + col * colOffset;
        InventoryItemUI itemComp = newItem.GetComponent<InventoryItemUI>();
        itemComp.craftingUI = this;
        itemComp.type = type;
        itemComp.row = row;
        itemComp.col = col;
        // Read before Add, so indices run 0, 1, 2 in creation order.
        itemComp.itemIndex = items.Count;
        items.Add(itemComp);
        return itemComp;
    }

    /// <summary>
    /// Compares every pair of cells, 36 x 36 checks for the full grid, and links each cell to its
    /// neighbours. Going up from row 0 reaches maxRow in the same column, and going right from
    /// maxCol reaches column 0. A direction with no matching cell is left unassigned.
    /// </summary>
    void ConnectAllItemsToEachOther (int maxRow, int maxCol) {
        for (int i = 0; i < items.Count; i++) {
            for (int j = 0; j < items.Count; j++) {
                // The top row wraps up to the bottom row; other rows link to the row directly
                // above.
                if (items[i].row == 0) {
                    if (items[j].col == items[i].col && items[j].row == maxRow) items[i].up = items[j];
                } else {
                    if (items[j].col == items[i].col && items[j].row == items[i].row-1) items[i].up = items[j];
                }
                if (items[i].row == maxRow) {
                    if (items[j].col == items[i].col && items[j].row == 0) items[i].down = items[j];
                } else {
                    if (items[j].col == items[i].col && items[j].row == items[i].row+1) items[i].down = items[j];
                }
                // The same wrap applies horizontally: column 0 links left to maxCol.
                if (items[i].col == 0) {
                    if (items[j].row == items[i].row && items[j].col == maxCol) items[i].left = items[j];
                } else {
                    if (items[j].row == items[i].row && items[j].col == items[i].col-1) items[i].left = items[j];
                }
                if (items[i].col == maxCol) {
                    if (items[j].row == items[i].row && items[j].col == 0) items[i].right = items[j];
                } else {
                    if (items[j].row == items[i].row && items[j].col == items[i].col+1) items[i].right = items[j];
                }
            }
            // Every cell starts unhighlighted; SelectInventory later highlights the one at
            // lastSelectedItem.
            items[i].SetUnSelected();
        }
    }

    /// <summary>
    /// Recipe groups in order: shards with dust into gems, gems with dust into imbued gems, bitumen
    /// with dust into ship fuel, then shards, gems and imbued gems with bitumen broken back into
    /// spirit dust. It runs only from Awake, so the save flags below are read once per wake.
    /// </summary>
    void AddAllRecipes (List<CraftingRecipe> recipeList) {
        recipeList.Add (new CraftingRecipe (RI.SHARDS_PER_GEM, Collectables.DIAMOND_SHARD,
                                            RI.DUST_PER_GEM, Collectables.SPIRIT_DUST,
                                            1, Collectables.DIAMOND));
        recipeList.Add (new CraftingRecipe (RI.SHARDS_PER_GEM, Collectables.EMERALD_SHARD,
                                            RI.DUST_PER_GEM, Collectables.SPIRIT_DUST,
                                            1, Collectables.EMERALD));
        recipeList.Add (new CraftingRecipe (RI.SHARDS_PER_GEM, Collectables.RUBY_SHARD,
                                            RI.DUST_PER_GEM, Collectables.SPIRIT_DUST,
                                            1, Collectables.RUBY));

        recipeList.Add (new CraftingRecipe (1, Collectables.DIAMOND,
                                            RI.IMBUE_DIAMOND_COST, Collectables.SPIRIT_DUST,
                                            1, Collectables.IMBUED_DIAMOND));
        recipeList.Add (new CraftingRecipe (1, Collectables.EMERALD,
                                            RI.IMBUE_EMERALD_COST, Collectables.SPIRIT_DUST,
                                            1, Collectables.IMBUED_EMERALD));
        recipeList.Add (new CraftingRecipe (1, Collectables.RUBY,
                                            RI.IMBUE_RUBY_COST, Collectables.SPIRIT_DUST,
                                            1, Collectables.IMBUED_RUBY));

        recipeList.Add (new CraftingRecipe (RI.COAL_IN_FUEL, Collectables.BITUMEN,
                                            RI.DUST_IN_FUEL, Collectables.SPIRIT_DUST,
                                            1, Collectables.SHIP_FUEL));

        recipeList.Add (new CraftingRecipe (1, Collectables.DIAMOND_SHARD,
                                            1, Collectables.BITUMEN,
                                            RI.DUST_FROM_SHARD, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.EMERALD_SHARD,
                                            1, Collectables.BITUMEN,
                                            RI.DUST_FROM_SHARD, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.RUBY_SHARD,
                                            1, Collectables.BITUMEN,
                                            RI.DUST_FROM_SHARD, Collectables.SPIRIT_DUST));

        recipeList.Add (new CraftingRecipe (1, Collectables.DIAMOND,
                                            3, Collectables.BITUMEN,
                                            RI.DUST_FROM_GEM, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.EMERALD,
                                            3, Collectables.BITUMEN,
                                            RI.DUST_FROM_GEM, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.RUBY,
                                            3, Collectables.BITUMEN,
                                            RI.DUST_FROM_GEM, Collectables.SPIRIT_DUST));

        recipeList.Add (new CraftingRecipe (1, Collectables.IMBUED_DIAMOND,
                                            5, Collectables.BITUMEN,
                                            RI.DUST_FROM_IMBUED_GEM, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.IMBUED_EMERALD,
                                            5, Collectables.BITUMEN,
                                            RI.DUST_FROM_IMBUED_GEM, Collectables.SPIRIT_DUST));
        recipeList.Add (new CraftingRecipe (1, Collectables.IMBUED_RUBY,
                                            5, Collectables.BITUMEN,
                                            RI.DUST_FROM_IMBUED_GEM, Collectables.SPIRIT_DUST));

        // Explorer mode takes priority and gives the cheaper Nightmare recipe (1 weed, 10 dust).
        // Otherwise the editor or nightmare mode gives the dearer one (2 weed, 50 dust). With
        // neither flag set, outside the editor no Nightmare recipe exists.
        if (SaveLoad.instance.GetInt("explorer_mode") > 0) {
            recipeList.Add (new CraftingRecipe (1, Collectables.GURGLEWEED,
                                                10, Collectables.SPIRIT_DUST,
                                                1, Collectables.NIGHTMARE));
        } else if (Application.isEditor || SaveLoad.instance.GetInt("nightmare_mode") > 0) {
            recipeList.Add (new CraftingRecipe (2, Collectables.GURGLEWEED,
                                                50, Collectables.SPIRIT_DUST,
                                                1, Collectables.NIGHTMARE));
        }

        recipeList.Add (new CraftingRecipe (1, Collectables.BRINY_MOSS,
                                            20, Collectables.SPIRIT_DUST,
                                            1, Collectables.ANCIENT_SCROLL));
    }

    /// <summary>
    /// Each opening resets the input delay and returns focus to the grid, then re-applies
    /// currentTab, so the menu reopens on the tab it was left on.
    /// </summary>
    private void OnEnable() {
        timeActive = 0.0f;
        SelectInventory();
        MoveTabs();
    }

    void Update () {
        // Unscaled time keeps these timers running even when the game's time scale is zero.
        timeActive += Time.unscaledDeltaTime;
        // A press still registered in the frame the menu opened, such as openCraftingPress, is not
        // acted on and so cannot close the menu again at once.
        if (timeActive < 0.05f) return;

        if (inventorySelected) {
            // Hover is checked only when the mouse moves, so a resting pointer does not override
            // keyboard or pad navigation; the first hovered cell wins and all others are cleared.
            if (input.mouseMoved) {
                for (int i = 0; i < items.Count; i++) {
                    bool hovered = RectTransformUtility.RectangleContainsScreenPoint(items[i].rectTransform, input.mousePosition);
                    if (hovered) {
                        for (int j = 0; j < items.Count; j++) items[j].SetUnSelected();
                        items[i].SetSelected();
                        break;
                    }
                }
            }
            timeInventorySelected += Time.unscaledDeltaTime;
            // Cancel exits on any tab, but the map toggle exits only on the MAP tab, and both wait
            // for 0.2 seconds of grid focus; openCraftingPress exits at once. All three are read
            // only while the grid has focus.
            bool exit = input.cancelPress || (currentTab == (int)Tab.MAP && input.toggleMap);
            if (input.openCraftingPress || (inventorySelected && exit && timeInventorySelected > 0.2f)) {
                ExitCrafting();
                return;
            }
        }

        // Left and right change tabs whether the grid or the recipe list has focus.
        if (input.leftButtonPress) { NextTab(-1); }
        else if (input.rightButtonPress) { NextTab(1); }

    }

    // tab system

    public void SetTab(int tab) {
        // Any negative value becomes the last tab, and values past the end wrap with %. With four
        // panels, 4 becomes 0 and -1 becomes 3, but -2 also becomes 3, not 2.
        currentTab = tab;
        if (currentTab < 0) currentTab = tabPanels.Length - 1;
        currentTab = currentTab % tabPanels.Length;
        MoveTabs();
    }

    public void NextTab (int move) {
        // Applies the same wrapping as SetTab to currentTab + move.
        currentTab += move;
        if (currentTab < 0) currentTab = tabPanels.Length - 1;
        currentTab = currentTab % tabPanels.Length;
        MoveTabs();
    }

    public void MoveTabs () {
        // Only the current panel stays active, and its title is tinted and unclickable while the
        // other titles stay white and clickable.
        for (int i = 0; i < tabPanels.Length; i++) tabPanels[i].SetActive(i == currentTab);
        for (int i = 0; i < tabTitles.Length; i++) {
            tabTitles[i].GetComponent<ArgonClickableButton>().enabled = i != currentTab;
            tabTitles[i].color = (i == currentTab) ? selectedListColor : Color.white;
        }

        // The inventory tab goes through SelectInventory to restore grid focus and panel state;
        // other tabs only move selection to their selectable.
        if (currentTab == (int)Tab.INVENTORY) SelectInventory();
        else selectionManager.SetCurrentSelection(tabSelectables[currentTab]);
    }

    public void ReloadInventory() {
        InitInventory();
        PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
        // The grid is built even when no local inventory exists yet; only the count refresh is
        // skipped.
        if (!inv) return;
        for (int i = 0; i < items.Count; i++) {
            // Each cell is bound to the inventory's resource for its fixed type.
            items[i].SetResource(this, inv.GetResource(items[i].type));
        }
    }

    /// <summary>
    /// Rebuilds the recipe list for one resource: a use entry first when it is consumable, then
    /// every recipe that takes it as either input, each row showing both inputs and the output with
    /// their amounts.
    /// </summary>
    public void ReloadItemOptions (PlayerResource resource) {
        recipeList.ClearItems();
        PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
        if (!inv) return;
        
        if (resource.consumable) {
            GameObject g = recipeList.AddItem().gameObject;
            RecipeItem r = g.GetComponent<RecipeItem>();
            r.SetUseable(this, resource);
        }

        if (recipes.ContainsKey(resource.type)) {
            for (int i = 0; i < recipes[resource.type].Count; i ++) {
                CraftingRecipe rec = recipes[resource.type][i];
                GameObject g = recipeList.AddItem().gameObject;
                RecipeItem r = g.GetComponent<RecipeItem>();
                r.inputAIcon.sprite = inv.GetIcon(rec.inputA);
                r.inputALabelText.text = "x" + rec.amountA;
                r.inputBIcon.sprite = inv.GetIcon(rec.inputB);
                r.inputBLabelText.text = "x" + rec.amountB;
                r.outputIcon.sprite = inv.GetIcon(rec.output);
                r.outputText.text = "x" + rec.amountOut;
                r.SetRecipe(this, rec);
            }
        }
        // Selecting row 0 and scrolling instantly resets the view to the top, and DeselectAll then
        // clears the highlight until StartCrafting selects a row.
        recipeList.SetSelection(0, true);
        recipeList.ScrollInstantly();
        recipeList.DeselectAll();
    }

    /// <summary>
    /// A recipe that cannot be built only plays the cancel sound at half volume; otherwise the
    /// confirm dialog opens.
    /// </summary>
    public void TryBuildRecipe (CraftingRecipe recipe) {
        if (!recipe.CanBeBuilt()) ArgonMain.instance.source.PlayOneShot(cancelItemClip, 0.5f);
        else AskToCraftRecipe(recipe);
    }

    public void AskToCraftRecipe (CraftingRecipe recipe) {
        ArgonMain.instance.source.PlayOneShot(confirmClip, 1);

        // Stored for CraftRecipe, which runs after the player confirms.
        selectedRecipe = recipe;
        tabsPanel.SetActive(false);
        craftingView.SetActive(false);

        confirmUsingView.SetActive(false);
        confirmRecipeView.SetActive(true);

        // Pushed here and popped in ExitCraftingConfirmation, so each open must be matched by one
        // exit to keep the selection stack balanced.
        selectionManager.PushSelectionOntoStack(confirmCraftingSelectable);

        confirmRecipeText.text = "Craft " + recipe.GetOuputMessage() + "?";
        confirmCostText.text = recipe.GetCostMessage();
    }

    public void ExitCraftingConfirmation() {
        selectionManager.PopSelectionStack();
        confirmRecipeView.SetActive(false);
        tabsPanel.SetActive(true);
        craftingView.SetActive(true);
    }

    public void CraftRecipe () {
        PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
        // Amounts are checked again at confirm time. If either falls short, the inventory is
        // unchanged, but the crafted sound still plays and the dialog still closes.
        bool enoughA = inv.GetResourceAmount(selectedRecipe.inputA) >= selectedRecipe.amountA;
        bool enoughB = inv.GetResourceAmount(selectedRecipe.inputB) >= selectedRecipe.amountB;
        if (enoughA && enoughB) {
            inv.ConsumeResourceIfEnough(selectedRecipe.inputA, selectedRecipe.amountA);
            inv.ConsumeResourceIfEnough(selectedRecipe.inputB, selectedRecipe.amountB);
            inv.GainResource(selectedRecipe.output, selectedRecipe.amountOut);
            HUDNotifications.instance.AddMessage(
                "Crafted " + selectedRecipe.amountOut + " " + inv.GetLabel(selectedRecipe.output),
                inv.GetIcon(selectedRecipe.output), true);
        }
        ArgonMain.instance.source.PlayOneShot(craftedItemClip, 1);
        // Closes the dialog first so its selectable is popped, then refreshes counts and returns
        // focus to the grid.
        ExitCraftingConfirmation();
        ReloadInventory();
        SelectInventory();
    }

    /// <summary>
    /// Shared by ForceUseItem and TryUseItem. An empty stack fails with the cancel sound, and an
    /// edible item also needs a local player whose stomach is not full; a missing player fails
    /// silently.
    /// </summary>
    bool ItemUseable (PlayerResource item) {
        if (item.amount <= 0) {
            ArgonMain.instance.source.PlayOneShot(cancelItemClip, 0.5f);
            return false;
        }
        if (item.IsEdible()) {
            FPSPlayer p = LocalPlayerRegistry.instance.player;
            if (!p) return false;
            if (p.StomachFull()) {
                ArgonMain.instance.source.PlayOneShot(cancelItemClip, 0.5f);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Does nothing without an inventory, a player or at least one of the item. An Ancient Scroll
    /// is consumed and closes the menus before the teleport to the ship; any other item goes to
    /// EatItem and is consumed only if that returns true.
    /// </summary>
    void UseItem (PlayerResource item) {
        PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
        if (!inv) return;
        FPSPlayer currentPlayer = LocalPlayerRegistry.instance.player;
        if (!currentPlayer) return;
        if (inv.GetResourceAmount(item.type) <= 0) return;

        if (item.type == Collectables.ANCIENT_SCROLL) {
            inv.ConsumeResourceIfEnough(item.type, 1);
            ExitUsingConfirmation();
            ExitCrafting();
            ArgonMain.instance.TeleportToShip();
            SteamAchievements.instance.SetAchievementUnlocked(Achievement.SAGE);
        } else {
            bool eaten = currentPlayer.EatItem(item);
            if (eaten) {
                ArgonMain.instance.source.PlayOneShot (eatItemClip, 1);
                inv.ConsumeResourceIfEnough(item.type, 1);
                ReloadInventory();
            }
        }
    }

    /// <summary>
    /// Uses the item at once with no confirm dialog, after the same checks as TryUseItem.
    /// </summary>
    public void ForceUseItem (PlayerResource item) {
        if (!ItemUseable(item)) return;
        selectedItem = item;
        UseItem(item);
    }

    /// <summary>
    /// Opens the confirm dialog only when ItemUseable passes.
    /// </summary>
    public void TryUseItem (PlayerResource item) {
        if (!ItemUseable(item)) return;
        AskToUseItem(item);
    }

    public void AskToUseItem (PlayerResource item) {
        ArgonMain.instance.source.PlayOneShot(confirmClip, 1);

        selectedItem = item;
        tabsPanel.SetActive(false);
        craftingView.SetActive(false);

        confirmRecipeView.SetActive(false);
        confirmUsingView.SetActive(true);

        // Popped again by ExitUsingConfirmation.
        selectionManager.PushSelectionOntoStack(confirmUsingSelectable);

        confirmUsingText.text = "Use " + item.label + "?";
    }

    public void UseSelectedItem() {
        // Acts on the item stored by AskToUseItem, then closes the dialog.
        UseItem(selectedItem);
        ExitUsingConfirmation();
    }

    public void ExitUsingConfirmation() {
        confirmUsingView.SetActive(false);
        tabsPanel.SetActive(true);
        craftingView.SetActive(true);
        selectionManager.PopSelectionStack();
    }

    /// <summary>
    /// Gives focus back to the grid. It shows the main view, dims the recipe list to 25% alpha and
    /// refreshes counts, building the grid on the first call. It then re-enables and highlights the
    /// last selected cell, locks the recipe list and hides the crafting buttons.
    /// </summary>
    public void SelectInventory() {
        tabsPanel.SetActive(true);
        craftingView.SetActive(true);
        confirmRecipeView.SetActive(false);

        inventorySelected = true;
        // Restarts the 0.2 second wait before cancel or the map toggle can exit.
        timeInventorySelected = 0;

        recipeCanvas.alpha = 0.25f;
        inventoryCanvas.alpha = 1.0f;

        ReloadInventory();
        for (int i = 0; i < items.Count; i++) items[i].enabled = true;
        // Needs ReloadInventory above to have built items, and lastSelectedItem to be a valid
        // index into it.
        items[lastSelectedItem].SetSelected();

        selectionManager.PushSelectionOntoStack(inventorySelectable);

        recipeList.canScroll = false;
        recipeList.DeselectAll();
        recipeBG.color = deselectedListColor;
        recipeTitle.color = Color.white;

        craftingButtons.SetActive(false);
    }

    /// <summary>
    /// Moves focus to the recipe list: the grid is dimmed and its cell components disabled, the
    /// crafting buttons shown and the first recipe row selected.
    /// </summary>
    public void StartCrafting() {
        inventorySelected = false;

        recipeCanvas.alpha = 1.0f;
        inventoryCanvas.alpha = 0.25f;

        for (int i = 0; i < items.Count; i++) items[i].enabled = false;
        
        craftingButtons.SetActive(true);
        // Pushed only when not already selected, so repeated calls do not stack it twice.
        if (!recipeSelectable.isSelected) selectionManager.PushSelectionOntoStack(recipeSelectable);

        recipeList.canScroll = true;
        recipeList.SetSelection(0, true);
        recipeBG.color = selectedListColor;
        recipeTitle.color = selectedListColor;
    }

    /// <summary>
    /// Counts recipes that use the type as either input; returns 0 when none do.
    /// </summary>
    public int GetNumRecipes (Collectables type) {
        if (!recipes.ContainsKey(type)) return 0;
        return recipes[type].Count;
    }

    /// <summary>
    /// The use prompt appears only when crafting is possible, and the instruction text is also
    /// copied to the warning line in the given color.
    /// </summary>
    public void SetCraftingInstructions(string actionLabel, string instruction, Color color, bool canCraft) {
        useInstruction.SetActive(canCraft); 
        cancelInstruction.SetActive(true);
        useText.SetLabel(actionLabel);
        cancelText.SetLabel("Cancel Crafting");
        instructionsText.text = instruction;
        craftWarningText.text = instruction;
        craftWarningText.color = color;
    }

    /// <summary>
    /// The use prompt shows when the item can be used or crafted with; cancel is labelled as
    /// returning to the game.
    /// </summary>
    public void SetInventoryInstructions(string useLabel, string instructions, bool useable, bool craftable) {
        useInstruction.SetActive(useable || craftable);
        cancelInstruction.SetActive(true);
        useText.SetLabel(useLabel);
        cancelText.SetLabel("Back to Game");
        instructionsText.text = instructions;
    }

    public void SetDescription(string text) {
        description.text = text;
    }


    public void SetItemLabel(string text) {
        itemLabel.text = text;
    }

    /// <summary>
    /// Searches the list rows one by one for the row holding this recipe, compared with ==, and
    /// returns -1 when none matches. The local items hides the grid field of the same name.
    /// </summary>
    int GetIndexOfRecipeItem(CraftingRecipe recipe) {
        List<ArgonScrollListItem> items = recipeList.GetItems();
        for (int i = 0; i < items.Count; i++) {
            if (recipe == items[i].gameObject.GetComponent<RecipeItem>().recipe) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Leaves crafting through ArgonMain rather than disabling this object directly.
    /// </summary>
    public void ExitCrafting() {
        ArgonMain.instance.SetCraftingState(false);
    }
}
