using Rewired;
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
        EngineHost.Step(Program.FrameTime);
        Assert.False(input.jumpPress);
        Assert.True(input.jumpHold);
        Frame(KeyCode.Space, false);
        Assert.False(input.jumpHold);

        Frame(KeyCode.A, true);
        Assert.Equal(-1f, input.moveX);
        Frame(KeyCode.D, true);
        Assert.Equal(0f, input.moveX);
        Frame(KeyCode.A, false);
        Assert.Equal(1f, input.moveX);
        Assert.Equal(new Vector2(1f, 0f), input.GetDigitalMoveVector());

        EngineHost.MoveMouse(20f, -10f);
        EngineHost.Step(Program.FrameTime);
        Assert.Equal(2f, input.rawLookX);
        Assert.Equal(-1f, input.mouseY);
        Assert.Equal(ActiveController.KEYBOARD_MOUSE, input.lastActiveController);
        Assert.Equal("E / None", input.GetKeyNamesSeparated("Use"));
    }

    [Fact]
    public void ARemappedKeySurvivesARestartAndTheResetBringsTheDefaultBack()
    {
        EngineHost.LoadScene("startup");
        Player player = ReInput.players.GetPlayer(0);
        Assert.Empty(player.controllers.Joysticks);

        // As the controls page does: poll for the next key, rebind the action's element, save every map.
        Frame(KeyCode.J, true);
        ControllerPollingInfo info = player.controllers.polling.PollControllerForFirstButtonDown(ControllerType.Keyboard, 0);
        Assert.True(info.success);
        Frame(KeyCode.J, false);
        ControllerMap map = player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, InputControl.USER_CATEGORY_ID);
        ActionElementMap jump = map.GetButtonMapsWithAction(RewiredActions.Jump)[0];
        map.ReplaceElementMap(jump.id, RewiredActions.Jump, jump.axisContribution, info.keyboardKey, ModifierKeyFlags.None);
        foreach (ControllerMapSaveData save in player.GetSaveData(true).AllControllerMapSaveData)
            PlayerPrefs.SetString(InputControl.instance.GetBasePlayerPrefsKey(player) + "|dataType=ControllerMap|controllerMapType=" + save.mapTypeString
                + "|categoryId=" + save.map.categoryId + "|layoutId=" + save.map.layoutId + "|hardwareIdentifier=" + save.controllerHardwareIdentifier,
                save.map.ToXmlString());
        PlayerPrefs.Save();

        EngineHost.Reset();
        EngineHost.dataPath = dataPath;
        Scenes.RegisterAll();
        EngineHost.LoadScene("startup");
        InputControl input = InputControl.instance;
        Frame(KeyCode.Space, true);
        Assert.False(input.jumpHold);
        Assert.Equal(1f, input.flyUp);
        Frame(KeyCode.Space, false);
        Frame(KeyCode.J, true);
        Assert.True(input.jumpPress);
        Frame(KeyCode.J, false);
        Assert.Equal("J", input.GetKeyboardKeyNameForAction("Jump"));

        // The page's reset: default maps, the "User" maps enabled.
        player = ReInput.players.GetPlayer(0);
        player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
        foreach (ControllerMap m in player.controllers.maps.GetAllMapsInCategory("User")) m.enabled = true;
        Frame(KeyCode.Space, true);
        Assert.True(input.jumpPress);
    }
}
