/// <summary>
/// Maps Rewired action names to integer ids as compile-time constants. Each one carries a category
/// and a display name through Rewired's ActionIdFieldInfo attribute. The ids are not contiguous and
/// do not follow declaration order, and 17, 18, 30 and 41 are unused, so never treat them as a
/// dense range or use them directly as array indices. Because they are const, their values are
/// copied into each calling assembly at compile time, so changing one means rebuilding those
/// callers.
/// </summary>
public static class RewiredActions
{
	/// <summary>
	/// Movement axes use ids 0 and 1. The look axes that follow use 5 and 6, because Confirm,
	/// Cancel and Fire below take 2, 3 and 4.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
	public const int Move_Horizontal = 0;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
	public const int Move_Vertical = 1;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Horizontal")]
	public const int Look_Horizontal = 5;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Vertical")]
	public const int Look_Vertical = 6;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Confirm")]
	public const int Confirm = 2;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cancel")]
	public const int Cancel = 3;
	/// <summary>
	/// Pause is 12 and Use is 23, so neither id follows on from the constant declared before it.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause")]
	public const int Pause = 12;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Use")]
	public const int Use = 23;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Fire")]
	public const int Fire = 4;
	/// <summary>
	/// Jump through Open_Crafting run consecutively from 7 to 11.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Jump")]
	public const int Jump = 7;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Crouch")]
	public const int Crouch = 8;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Zoom")]
	public const int Zoom = 9;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Choose Spell")]
	public const int Choose_Spell = 10;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Open Crafting")]
	public const int Open_Crafting = 11;
	/// <summary>
	/// Up, Down, Left and Right take the consecutive ids 13 to 16, so the direction at offset n
	/// from Up is 13 plus n; for example, Left is 13 + 2 = 15.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Up")]
	public const int Up = 13;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Down")]
	public const int Down = 14;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Left")]
	public const int Left = 15;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Right")]
	public const int Right = 16;
	/// <summary>
	/// The mouse axes are 19 and 20, and ids 17 and 18 are not assigned in this class.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Horizontal")]
	public const int Mouse_Horizontal = 19;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Vertical")]
	public const int Mouse_Vertical = 20;
	/// <summary>
	/// Left click and left release are separate actions, 21 and 22, so a press and a release have
	/// distinct ids.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Left Click")]
	public const int Mouse_Left_Click = 21;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Left Release")]
	public const int Mouse_Left_Release = 22;
	/// <summary>
	/// The shoulder buttons take 24 and 25, the ids right after Use's 23.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Left Shoulder Button")]
	public const int Left_Shoulder_Button = 24;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Right Shoulder Button")]
	public const int Right_Shoulder_Button = 25;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Collect")]
	public const int Collect = 26;
	/// <summary>
	/// Fly_Up and Fly_Down sit next to each other at 27 and 28, and MouseWheelUp follows at 29.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Fly Up")]
	public const int Fly_Up = 27;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Fly Down")]
	public const int Fly_Down = 28;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseWheelUp")]
	public const int MouseWheelUp = 29;
	/// <summary>
	/// The spell hotkeys run without gaps from 31 to 39, so the hotkey for spell n (1 to 9) is 30 +
	/// n; for example, Spell_4 is 34. Id 30 itself is unused.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 1 Hotkey")]
	public const int Spell_1 = 31;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 2 Hotkey")]
	public const int Spell_2 = 32;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 3 Hotkey")]
	public const int Spell_3 = 33;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 4 Hotkey")]
	public const int Spell_4 = 34;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 5 Hotkey")]
	public const int Spell_5 = 35;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 6 Hotkey")]
	public const int Spell_6 = 36;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 7 Hotkey")]
	public const int Spell_7 = 37;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 8 Hotkey")]
	public const int Spell_8 = 38;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Spell 9 Hotkey")]
	public const int Spell_9 = 39;
	/// <summary>
	/// Toggle_Map is 40, directly after Spell_9.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Toggle Map")]
	public const int Toggle_Map = 40;
	/// <summary>
	/// Right click and right release are 42 and 43, skipping 41, and they are the highest ids in
	/// the class.
	/// </summary>
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Right Click")]
	public const int Mouse_Right_Click = 42;
	[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mouse Right Release")]
	public const int Mouse_Right_Release = 43;
}
