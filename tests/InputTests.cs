/*
 * Drives InputControl in the startup scene through held keys and a mouse move, one frame at a
 * time. It checks that a jump press lasts one frame while the hold lasts until release, that
 * opposite move keys cancel, and what look readings and controller follow.
 */
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    static void Frame(KeyCode key, bool down) { EngineHost.SetKey(key, down); EngineHost.Step(Program.FrameTime); }

    [Fact]
    public void HeldKeysDriveTheirDefaultActions()
    {
        EngineHost.LoadScene("startup");
        InputControl input = InputControl.instance;
        Frame(KeyCode.Space, true);
        Assert.True(input.jumpPress && input.jumpHold);
        // A second frame with Space still held clears the one-frame press, while the hold stays.
        EngineHost.Step(Program.FrameTime);
        Assert.False(input.jumpPress);
        Assert.True(input.jumpHold);
        Frame(KeyCode.Space, false);
        Assert.False(input.jumpHold);

        Frame(KeyCode.A, true);
        Assert.Equal(-1f, input.moveX);
        Frame(KeyCode.D, true);
        // A and D held together cancel to 0; releasing A leaves D alone, giving +1.
        Assert.Equal(0f, input.moveX);
        Frame(KeyCode.A, false);
        Assert.Equal(1f, input.moveX);
        Assert.Equal(new Vector2(1f, 0f), input.GetDigitalMoveVector());

        EngineHost.MoveMouse(20f, -10f);
        EngineHost.Step(Program.FrameTime);
        // A move of (20, -10) is expected to read as 2 and -1, one tenth of each axis.
        Assert.Equal(2f, input.rawLookX);
        Assert.Equal(-1f, input.mouseY);
        Assert.Equal(ActiveController.KEYBOARD_MOUSE, input.lastActiveController);
        Assert.Equal("E / None", input.GetKeyNamesSeparated("Use"));
    }
}
