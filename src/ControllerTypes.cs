/// <summary>
/// Three controller colors and two input kinds, keyboard-mouse or controller.
/// </summary>
public enum ControllerColor
{
    RED,
    GREEN,
    BLUE,
}

public enum ActiveController
{
    KEYBOARD_MOUSE,
    CONTROLLER,
}
