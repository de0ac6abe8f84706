/*
 * Implements one cell of the character inventory grid. CharacterUI builds it, links its up, down,
 * left and right neighbors, and feeds it a resource. While selected, the cell polls the digital
 * move input and passes selection to the neighbor in that direction. Selecting a cell pushes its
 * description and label into CharacterUI and records its index there. The cell's tint depends on
 * whether the player holds any of that resource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterItemUI : MonoBehaviour
{
	public CharacterUI characterUI;
	
	public Collectables type;
	public PlayerResource resource;

	public GameObject outline;
	public Image icon;
	public int itemIndex;
	public RectTransform rectTransform;

	public CharacterItemUI up;
	public CharacterItemUI down;
	public CharacterItemUI left;
	public CharacterItemUI right;

	public int row;
	public int col;

	private bool selected;
	private float timeSinceSelected;

	private InputControl input;
	private Color selectedColor = Color.white;
	private Color deselectedColor = Color.grey;

	void Awake()
	{
		input = InputControl.instance;
		rectTransform = GetComponent<RectTransform>();
	}

	void Update()
	{
		if (!selected)
		{
			return;
		}

		// Reads input only after 0.2 s of unscaled time since gaining selection, so a held
		// direction moves at most one cell per 0.2 s, and the wait runs even when the time scale
		// is zero.
		timeSinceSelected += Time.unscaledDeltaTime;
		if (timeSinceSelected > 0.2f)
		{
			Vector2 v = input.GetDigitalMoveVector();
			
			// Vertical input is checked first, so a diagonal moves up or down only.
			if (v.y == 1)
			{
				SelectNeightbor(up);
			}
			else if (v.y == -1)
			{
				SelectNeightbor(down);
			}
			else if (v.x == -1)
			{
				SelectNeightbor(left);
			}
			else if (v.x == 1)
			{
				SelectNeightbor(right);
			}
		}

	}
	
	public void SetResource(CharacterUI charUI, PlayerResource inResource)
	{
		characterUI = charUI;
		resource = inResource;
		icon.sprite = resource.amount > 0 ? resource.icon : resource.greyIcon;

		

		if (resource.amount > 0)
		{
			selectedColor = Color.white;
			deselectedColor = Color.white;
			selectedColor.a = 1;
			deselectedColor.a = 1;
		}
		else
		{
			// grey, less bright
			selectedColor = Color.grey;
			deselectedColor = Color.grey;
			selectedColor.a = 0.8f;
			deselectedColor.a = 0.2f;
		}
		icon.color = deselectedColor;

		// Reapplies the current selection state so the new colors show at once.
		if (selected)
		{
			SetSelected();
		}
		else
		{
			SetUnSelected();
		}
	}

	public void SelectNeightbor(CharacterItemUI neighbor)
	{
		neighbor.SetSelected();
		SetUnSelected();
	}

	public void SetSelected()
	{
		// A cell that has not yet received a resource ignores selection and stays unselected.
		if (characterUI == null || resource == null)
		{
			return;
		}

		outline.SetActive(true);
		icon.color = selectedColor;
		characterUI.lastSelectedItem = itemIndex;
		characterUI.SetDescription(resource.GetDescription());
		characterUI.SetItemLabel(resource.label);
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
