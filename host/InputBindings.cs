// The input manager's data, which the engine's input-manager object held: the actions (ids as
// RewiredActions names them), the map categories, the default keyboard and mouse maps, and player 0.
// Map category 0 "Default" holds the fixed menu and pointer bindings; category 11 "User"
// (InputControl.USER_CATEGORY_ID) holds what the controls page lists and remaps.
using Rewired;
using UnityEngine;
using A = RewiredActions;

public static class InputBindings
{
    const int Default = 0;
    static readonly int User = InputControl.USER_CATEGORY_ID;

    /// <summary>
    /// Rebuilds the whole input setup in a fixed order. InputManagerData.Reset first clears
    /// whatever an earlier call left. Then come the actions, then the two map categories, then the
    /// keyboard and mouse maps that refer to those action and category ids, and last player 0. The
    /// bool on each action is false for every action a Default map binds and true for every action
    /// a User map binds.
    /// </summary>
    public static void Register()
    {
        InputManagerData.Reset();
        Button(A.Confirm, "Confirm", false);
        Button(A.Cancel, "Cancel", false);
        Button(A.Pause, "Pause", false);
        Button(A.Up, "Up", false);
        Button(A.Down, "Down", false);
        Button(A.Left, "Left", false);
        Button(A.Right, "Right", false);
        Button(A.Left_Shoulder_Button, "Left Shoulder Button", false);
        Button(A.Right_Shoulder_Button, "Right Shoulder Button", false);
        Axis(A.Look_Horizontal, "Look Horizontal", false, "Look Right", "Look Left");
        Axis(A.Look_Vertical, "Look Vertical", false, "Look Up", "Look Down");
        Axis(A.Mouse_Horizontal, "Mouse Horizontal", false, "Mouse Right", "Mouse Left");
        Axis(A.Mouse_Vertical, "Mouse Vertical", false, "Mouse Up", "Mouse Down");
        Button(A.Mouse_Left_Click, "Mouse Left Click", false);
        Button(A.Mouse_Left_Release, "Mouse Left Release", false);
        Button(A.Mouse_Right_Click, "Mouse Right Click", false);
        Button(A.Mouse_Right_Release, "Mouse Right Release", false);
        Axis(A.MouseWheelUp, "MouseWheelUp", false, "Wheel Up", "Wheel Down");
        Axis(A.Move_Horizontal, "Move Horizontal", true, "Move Right", "Move Left");
        Axis(A.Move_Vertical, "Move Vertical", true, "Move Forward", "Move Back");
        Button(A.Use, "Use", true);
        Button(A.Fire, "Fire", true);
        Button(A.Jump, "Jump", true);
        Button(A.Crouch, "Crouch", true);
        Button(A.Zoom, "Zoom", true);
        Button(A.Choose_Spell, "Choose Spell", true);
        Button(A.Open_Crafting, "Open Crafting", true);
        Button(A.Toggle_Map, "Toggle Map", true);
        Button(A.Collect, "Collect", true);
        Button(A.Fly_Up, "Fly Up", true);
        Button(A.Fly_Down, "Fly Down", true);
        // Ids come from 30 + n. For n = 1 this registers id 31, named Spell_1_Hotkey and shown as
        // "Spell 1 Hotkey", and so on up to id 39 for n = 9.
        for (int n = 1; n <= 9; n++) Button(30 + n, "Spell " + n + " Hotkey", true);

        // Default is added with false and User with true, the same split the actions above use
        // between menu bindings and remappable ones.
        InputManagerData.AddMapCategory(Default, "Default", false);
        InputManagerData.AddMapCategory(User, "User", true);

        // Escape is bound to both Cancel and Pause, so one press raises both actions.
        InputManagerData.AddDefaultMap(ControllerType.Keyboard, Default, true,
            Key(A.Confirm, KeyCode.Return), Key(A.Cancel, KeyCode.Escape), Key(A.Pause, KeyCode.Escape),
            Key(A.Up, KeyCode.UpArrow), Key(A.Down, KeyCode.DownArrow), Key(A.Left, KeyCode.LeftArrow), Key(A.Right, KeyCode.RightArrow),
            Key(A.Left_Shoulder_Button, KeyCode.Z), Key(A.Right_Shoulder_Button, KeyCode.X));
        // Look_Horizontal and Mouse_Horizontal both read mouse axis 0, and the two vertical
        // actions both read axis 1, so moving the mouse drives look and pointer together. Each
        // click action shares its button element with its release action.
        InputManagerData.AddDefaultMap(ControllerType.Mouse, Default, true,
            MouseAxis(A.Look_Horizontal, 0), MouseAxis(A.Look_Vertical, 1), MouseAxis(A.Mouse_Horizontal, 0), MouseAxis(A.Mouse_Vertical, 1),
            MouseButton(A.Mouse_Left_Click, 0), MouseButton(A.Mouse_Left_Release, 0),
            MouseButton(A.Mouse_Right_Click, 1), MouseButton(A.Mouse_Right_Release, 1));
        // Each movement axis gets two keys: D and W push it positive, while A and S, given
        // Pole.Negative, push it negative. Space feeds both Jump and Fly_Up, and LeftControl feeds
        // both Crouch and Fly_Down, so each pair fires together.
        InputManagerData.AddDefaultMap(ControllerType.Keyboard, User, true,
            Key(A.Move_Horizontal, KeyCode.D), Key(A.Move_Horizontal, KeyCode.A, Pole.Negative),
            Key(A.Move_Vertical, KeyCode.W), Key(A.Move_Vertical, KeyCode.S, Pole.Negative),
            Key(A.Use, KeyCode.E), Key(A.Jump, KeyCode.Space), Key(A.Crouch, KeyCode.LeftControl),
            Key(A.Choose_Spell, KeyCode.Q), Key(A.Open_Crafting, KeyCode.Tab), Key(A.Toggle_Map, KeyCode.M),
            Key(A.Collect, KeyCode.R), Key(A.Fly_Up, KeyCode.Space), Key(A.Fly_Down, KeyCode.LeftControl),
            Key(A.Spell_1, KeyCode.Alpha1), Key(A.Spell_2, KeyCode.Alpha2), Key(A.Spell_3, KeyCode.Alpha3),
            Key(A.Spell_4, KeyCode.Alpha4), Key(A.Spell_5, KeyCode.Alpha5), Key(A.Spell_6, KeyCode.Alpha6),
            Key(A.Spell_7, KeyCode.Alpha7), Key(A.Spell_8, KeyCode.Alpha8), Key(A.Spell_9, KeyCode.Alpha9));
        // Fire and Zoom use buttons 0 and 1, the same elements as Mouse_Left_Click and
        // Mouse_Right_Click in the Default map. A left click therefore raises both
        // Mouse_Left_Click and Fire.
        InputManagerData.AddDefaultMap(ControllerType.Mouse, User, true,
            MouseButton(A.Fire, 0), MouseButton(A.Zoom, 1));

        InputManagerData.AddPlayer(0, "Player0");
    }

    static void Button(int id, string name, bool userAssignable)
    {
        // The internal name is the display name with spaces turned into underscores; for example,
        // "Left Shoulder Button" becomes "Left_Shoulder_Button".
        InputManagerData.AddAction(id, name.Replace(' ', '_'), name, InputActionType.Button, userAssignable);
    }

    static void Axis(int id, string name, bool userAssignable, string positive, string negative)
    {
        // positive and negative are the labels for the two directions of the axis. The 0 argument
        // is passed unchanged for every axis.
        InputManagerData.AddAction(id, name.Replace(' ', '_'), name, InputActionType.Axis, userAssignable, 0, positive, negative);
    }

    static ElementAssignment Key(int action, KeyCode key, Pole pole = Pole.Positive)
    {
        // A key is a button element with element id -1, located by its KeyCode. The pole also
        // picks the axis range, so a Pole.Negative key covers only the negative half of its axis.
        return new ElementAssignment(ControllerType.Keyboard, ControllerElementType.Button, -1, pole == Pole.Positive ? AxisRange.Positive : AxisRange.Negative,
            key, ModifierKeyFlags.None, action, pole, false);
    }

    // Mouse elements: axis 0 horizontal, 1 vertical movement; button n is element n + 2 (Mouse0 = 2).
    static ElementAssignment MouseAxis(int action, int axis)
    {
        // AxisRange.Full takes both directions of the mouse axis under a positive pole, so
        // movement either way reaches the action with its own sign.
        return new ElementAssignment(ControllerType.Mouse, ControllerElementType.Axis, axis, AxisRange.Full, KeyCode.None, ModifierKeyFlags.None, action, Pole.Positive, false);
    }

    static ElementAssignment MouseButton(int action, int button)
    {
        // No KeyCode is given because the button is found by element index alone. The range is
        // always Positive.
        return new ElementAssignment(ControllerType.Mouse, ControllerElementType.Button, button + 2, AxisRange.Positive, KeyCode.None, ModifierKeyFlags.None, action, Pole.Positive, false);
    }
}
