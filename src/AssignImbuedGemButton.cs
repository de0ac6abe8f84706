/*
 * Drives one spell slot of the spell book screen. Each frame it repaints the icon, frame, lock
 * overlay and both texts from the spell's locked and owned state. Selection and click events are
 * passed to the spell book as the spell to select or upgrade. The selected flag only affects the
 * frame tint: white when selected, otherwise dark or grey.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class AssignImbuedGemButton : MonoBehaviour {

	public SpellBook spellBook;

	[Header("Spell Settings")]
	public Image icon;
	public Image frame;
	public Image locked;
	public SpellType spell;
	public TextMeshProUGUI spellNameText;
	public TextMeshProUGUI spellLevelText;
	
	private bool selected;
	private Color greyedOut = new Color(0.2f, 0.2f, 0.2f, 1.0f);
	private Color blackedOut = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	private Color transparent = new Color(1.0f, 1.0f, 1.0f, 0.05f);
    private Color actionColor = new Color(0.98f, 0.815f, 0.0f);

    void Awake()
	{
		spellNameText.enabled = false;
		// Clears the selected flag so the first Update paints the frame with the unselected tint.
		OnDeselect();
		locked.color = blackedOut;
	}
	
	void Update ()
	{
		if (spell.IsLocked())
		{
			frame.color = selected ? Color.white : blackedOut;
			locked.enabled = true;
			spellNameText.text = "Locked";
			spellNameText.color = Color.red;
			spellLevelText.text = string.Empty;
		}
		else
		{
			spellNameText.text = spell.SpellNameWithLevel();
			spellLevelText.text = spell.GetLevelRomanNumeral();
			spellNameText.color = actionColor;
			frame.color = selected ? Color.white : greyedOut;
			locked.enabled = false;
		}
		// Owned spells show the icon at full color, while unowned ones keep it at 5% alpha.
		icon.color = spell.HaveSpell() ? Color.white : transparent;
	}
	
	public void OnSelect()
	{
		selected = true;
        spellBook.SetSelectedSpell(spell);
	}
	
	public void OnDeselect()
	{
		selected = false;
	}
	
	public void OnClick()
	{
		spellBook.AskUpgradeSpell(spell);
	}
}
