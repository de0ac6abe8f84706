/*
 * Builds and runs the character inventory panel. On the first enable it spawns one cell per amulet
 * and passive item from a template, places them in two grids and links each cell to its
 * wrap-around neighbors. Every enable then refreshes the cells from the local player's inventory
 * and reselects the last selected cell. While active, the panel moves selection to whichever cell
 * the mouse is over. Cells call back into SetDescription and SetItemLabel and write
 * lastSelectedItem.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CharacterUI : MonoBehaviour {

	public CraftingUI craftingUI;
	
	public TextMeshProUGUI itemLabel;
	public TextMeshProUGUI description;

	[Header("Inventory")]
	public ArgonSelectable inventorySelectable;
	
	public Transform amuletGrid;
	public Transform passiveEffectsGrid;
	public GameObject characterItem;

	private List<CharacterItemUI> items;
	[HideInInspector]
	public int lastSelectedItem;
	
	private bool inventoryInitialized;
	private PlayerInventory inventory;

	/// <summary>
	/// Sets the cell layout in anchored units: the first cell's center sits at (62.5, -62.5), and
	/// each row is 130 down and each column 130 right.
	/// </summary>
	Vector2 baseOffset = new Vector3(62.5f, -62.5f);
	Vector2 rowOffset = new Vector3(0, -130f);
	Vector2 colOffset = new Vector3(130f, 0);

	private InputControl input;
	private Dictionary<Collectables, PlayerResource> allResources;
	private float timeActive = 0f;

	void Awake()
	{
		input = InputControl.instance;
	}

	void OnEnable()
	{
		timeActive = 0f;
		ReloadCharacterItems();
		// lastSelectedItem outlives disabling, so the panel reopens on the same cell, and on first
		// open it is 0, the protection amulet.
		items[lastSelectedItem].SetSelected();
	}

	void Update()
	{ 
		timeActive += Time.unscaledDeltaTime;
		// For 0.05 s after enabling, the mouse cannot override the selection restored in OnEnable.
		if (timeActive < 0.05f)
		{
			return;
		}

		if (input.mouseMoved)
		{
			for (int i = 0; i < items.Count; i ++)
			{
				bool pointerIsOver = RectTransformUtility.RectangleContainsScreenPoint(items[i].rectTransform, input.mousePosition);
				if (pointerIsOver)
				{
					// Clears every cell first, since a cell deselects itself only when moving to a
					// neighbor.
					for (int j =0; j<items.Count; j++)
					{
						items[j].SetUnSelected();
					}
					items[i].SetSelected();
					lastSelectedItem = items[i].itemIndex;
					break;
				}
			}
			
		}
	}

	public void ReloadCharacterItems()
	{
		InitInventory();
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return;

		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetResource(this, inv.GetResource(items[i].type));
		}
	}


	/// <summary>
	/// Runs once, and the items and neighbor links persist afterwards, so later reloads only
	/// refresh resources.
	/// </summary>
	private void InitInventory()
	{
		if (inventoryInitialized)
		{
			return;
		}
		
		// Row numbers are shared across both grids, so navigation treats the amulets as row 0
		// directly above the passive rows 1 to 3.
		items = new List<CharacterItemUI>();

		//Generate all Amulet Slots
		AddNewCharacterItem(amuletGrid, 0, 0, 0, Collectables.AMULET_PROTECTION);
		AddNewCharacterItem(amuletGrid, 0, 0, 1, Collectables.AMULET_SPEED);
		AddNewCharacterItem(amuletGrid, 0, 0, 2, Collectables.AMULET_BRAVERY);
		AddNewCharacterItem(amuletGrid, 0, 0, 3, Collectables.AMULET_RESISTANCE);
		AddNewCharacterItem(amuletGrid, 0, 0, 4, Collectables.AMULET_STRENGTH);
		
		//Generate all Passive Items
		AddNewCharacterItem(passiveEffectsGrid, -1, 1, 0, Collectables.BOOST_EARTH);
		AddNewCharacterItem(passiveEffectsGrid, -1, 1, 1, Collectables.BOOST_FLAMESTONE);
		AddNewCharacterItem(passiveEffectsGrid, -1, 1, 2, Collectables.ENERGY_SHIELD);
		AddNewCharacterItem(passiveEffectsGrid, -1, 1, 3, Collectables.HEALTH_SHIELD);
		AddNewCharacterItem(passiveEffectsGrid, -1, 2, 0, Collectables.ETHEREAL);
		AddNewCharacterItem(passiveEffectsGrid, -1, 2, 1, Collectables.FEATHERFALL);
		AddNewCharacterItem(passiveEffectsGrid, -1, 2, 2, Collectables.LIGHTFOOT);
		AddNewCharacterItem(passiveEffectsGrid, -1, 3, 0, Collectables.TRAUMATIZED);
		AddNewCharacterItem(passiveEffectsGrid, -1, 3, 1, Collectables.HUNGRY);
		AddNewCharacterItem(passiveEffectsGrid, -1, 3, 2, Collectables.POISONED);

		ConnectAllItemsToEachOther();

		inventoryInitialized = true;
	}

	private CharacterItemUI AddNewCharacterItem(Transform parent, int startRow, int row, int col, Collectables type)
	{
		GameObject newItem = Instantiate(characterItem);
		newItem.SetActive(true);
		newItem.transform.SetParent(parent, false);
		RectTransform rect = newItem.GetComponent<RectTransform>();
		// startRow shifts passive rows up by one within their own grid; for example, HUNGRY (row
		// 3, col 1) lands at (62.5, -62.5) + 2·(0, -130) + (130, 0) = (192.5, -322.5).
		rect.anchoredPosition = baseOffset + (row + startRow)*rowOffset + col*colOffset;
		CharacterItemUI c = newItem.GetComponent<CharacterItemUI>();
		c.characterUI = this;
		c.type = type;
		c.row = row;
		c.col = col;
		// itemIndex equals the cell's position in items, which lets lastSelectedItem index the
		// list directly.
		c.itemIndex = items.Count;
		items.Add(c);
		return c;
	}

	private void ConnectAllItemsToEachOther()
	{
		// Finds the highest row across both grids, which is 3 here, and uses it to wrap vertical
		// moves.
		int maxRow = 0;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].row > maxRow)
			{
				maxRow = items[i].row;
			}
		}

		for (int i = 0; i < items.Count; i++)
		{			
			ConnectClosestItemAbove(items[i], maxRow);
			ConnectClosestItemBelow(items[i], maxRow);
			ConnectClosestItemLeft(items[i]);
			ConnectClosestItemRight(items[i]);
			items[i].SetUnSelected();
		}
	}

	private void ConnectClosestItemAbove(CharacterItemUI item, int maxRow)
	{
		// Up from row 0 wraps to the last row and picks the smallest column distance, with ties
		// keeping the earlier cell; for example, AMULET_STRENGTH (col 4) links up to POISONED (row
		// 3, col 2).
		int targetRow = item.row == 0 ? maxRow: item.row - 1;
		int closestCol = 99999;
		for (int i = 0; i < items.Count; i ++)
		{
			if (items[i].row != targetRow)
			{
				continue;
			}
			int d = Mathf.Abs(item.col - items[i].col);
			if (d < closestCol)
			{
				closestCol = d;
				item.up = items[i];
			}
		}
	}

	private void ConnectClosestItemBelow(CharacterItemUI item, int maxRow)
	{
		// Down from the last row wraps to row 0; for example, STRENGTH (row 0, col 4) goes down to
		// row 1, where the nearest is HEALTH_SHIELD at col 3.
		int targetRow = item.row == maxRow ? 0: item.row + 1;
		int closestCol = 99999;
		for (int i = 0; i < items.Count; i ++)
		{
			if (items[i].row != targetRow)
			{
				continue;
			}
			int d = Mathf.Abs(item.col - items[i].col);
			if (d < closestCol)
			{
				closestCol = d;
				item.down = items[i];
			}
		}
	}

	private void ConnectClosestItemLeft(CharacterItemUI item)
	{
		int targetCol = item.col - 1;
		// Left from column 0 wraps to the row's highest column; for example, BOOST_EARTH (row 1,
		// col 0) links left to HEALTH_SHIELD (col 3).
		if (item.col == 0)
		{
			//find maxCol
			int maxCol = 0;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].row == item.row && items[i].col > maxCol)
				{
					maxCol = items[i].col;
				}
		    }
			targetCol = maxCol;
		}
		
		for (int i = 0; i < items.Count; i ++)
		{
			if (items[i].row == item.row && items[i].col == targetCol)
			{
				item.left = items[i];
				return;
			}
		}
	}

	private void ConnectClosestItemRight(CharacterItemUI item)
	{
		int maxCol = 0;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].row == item.row && items[i].col > maxCol)
			{
				maxCol = items[i].col;
			}
		}

		// Right from the row's last column wraps to column 0, so a single-cell row links to
		// itself.
		int targetCol = item.col == maxCol ? 0: item.col + 1;
		
		for (int i = 0; i < items.Count; i ++)
		{
			if (items[i].row == item.row && items[i].col == targetCol)
			{
				item.right = items[i];
				return;
			}
		}
	}

	public void SetDescription(string text)
	{
		description.text = text;
	}

	public void SetItemLabel(string text)
	{
		itemLabel.text = text;
	}
}
