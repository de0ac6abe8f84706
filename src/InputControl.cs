/*
 * Polls Rewired player 0 every frame and stores the results in public fields that other scripts
 * read through the static instance: movement and look axes, mouse state, button presses and holds,
 * and combined menu axes. Awake sets the instance and loads any remapped controls saved in
 * PlayerPrefs, replacing the default maps for each device type that has saved data. The helper
 * methods turn action names into bound key names, reduce the combined axes into move vectors, and
 * vibrate the player's joysticks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class InputControl : MonoBehaviour
{
    /// <summary>
    /// Map category used when looking up bound key names for keyboard and joystick.
    /// </summary>
    public static int USER_CATEGORY_ID = 11;
    public static InputControl instance;
    /// <summary>
    /// Prefix of every PlayerPrefs key read by LoadControllerMapXml.
    /// </summary>
    const string playerPrefsBaseKey = "UserRemapping";
    public ActiveController lastActiveController;
    [HideInInspector]
    public float deadzone = 0.35f;
    [HideInInspector]
    public float moveX;
    [HideInInspector]
    public float moveY;
    [HideInInspector]
    public float lookX;
    [HideInInspector]
    public float lookY;
    [HideInInspector]
    public float rawLookX;
    [HideInInspector]
    public float rawLookY;
    [HideInInspector]
    public float mouseX;
    [HideInInspector]
    public float mouseY;
    [HideInInspector]
    public bool mouseRightButtonPress;
    [HideInInspector]
    public bool mouseRightButtonHold;
    [HideInInspector]
    public bool mouseLeftButtonPress;
    [HideInInspector]
    public bool mouseLeftButtonHold;
    [HideInInspector]
    public bool mouseWheelUp;
    [HideInInspector]
    public bool mouseWheelDown;
    [HideInInspector]
    public Vector2 mousePosition;
    /// <summary>
    /// Mouse position from the previous frame, used to set mouseMoved.
    /// </summary>
    Vector2 lastMousePos;
    [HideInInspector]
    public bool mouseMoved;
    [HideInInspector]
    public float combinedHorizontalAxis;
    [HideInInspector]
    public float combinedVerticalAxis;
    [HideInInspector]
    public bool horizontalAxisPress;
    [HideInInspector]
    public bool verticalAxisPress;
    /// <summary>
    /// Combined axes from the previous frame, used to detect the frame on which an axis leaves
    /// zero.
    /// </summary>
    float lastHorizontal;
    float lastVertical;
    [HideInInspector]
    public bool collectPress;
    [HideInInspector]
    public bool usePress;
    [HideInInspector]
    public bool confirmPress;
    [HideInInspector]
    public bool cancelPress;
    [HideInInspector]
    public bool pausePress;
    [HideInInspector]
    public bool fireHold;
    [HideInInspector]
    public bool firePress;
    /// <summary>
    /// Whether timeScale was below 1 last frame.
    /// </summary>
    bool wasPaused;
    [HideInInspector]
    public bool jumpHold;
    [HideInInspector]
    public bool jumpPress;
    [HideInInspector]
    public bool crouchHold;
    [HideInInspector]
    public bool crouchPress;
    [HideInInspector]
    public bool zoomHold;
    [HideInInspector]
    public bool chooseSpellHold;
    [HideInInspector]
    public bool openCraftingPress;
    [HideInInspector]
    public bool selectUpPress;
    [HideInInspector]
    public bool selectDownPress;
    [HideInInspector]
    public bool selectLeftPress;
    [HideInInspector]
    public bool selectRightPress;
    [HideInInspector]
    public bool selectUpHold;
    [HideInInspector]
    public bool selectDownHold;
    [HideInInspector]
    public bool selectLeftHold;
    [HideInInspector]
    public bool selectRightHold;
    [HideInInspector]
    public bool leftButtonPress;
    [HideInInspector]
    public bool rightButtonPress;
    [HideInInspector]
    public float flyUp;
    [HideInInspector]
    public float flyDown;
    [HideInInspector]
    public bool spell1;
    [HideInInspector]
    public bool spell2;
    [HideInInspector]
    public bool spell3;
    [HideInInspector]
    public bool spell4;
    [HideInInspector]
    public bool spell5;
    [HideInInspector]
    public bool spell6;
    [HideInInspector]
    public bool spell7;
    [HideInInspector]
    public bool spell8;
    [HideInInspector]
    public bool spell9;
    [HideInInspector]
    public bool toggleMap;

    Player player;
    void Awake()
    {
        instance = this;
        player = ReInput.players.GetPlayer(0);
        LoadSavedControllerMaps();
    }
    void Update()
    {
        if (player == null)
        {
            return;
        }
        //Check last controller change.
        Rewired.Controller activeController = player.controllers.GetLastActiveController();
        if (activeController != null)
        {
            if (activeController.type == ControllerType.Joystick)
            {
                lastActiveController = ActiveController.CONTROLLER;
            }
            else
            {
                lastActiveController = ActiveController.KEYBOARD_MOUSE;
            }
        }
        //Player Keys (Movement and Axis Controls)
        moveX = player.GetAxisRaw(RewiredActions.Move_Horizontal);
        moveY = player.GetAxisRaw(RewiredActions.Move_Vertical);
        rawLookX = player.GetAxisRaw(RewiredActions.Look_Horizontal);
        rawLookY = player.GetAxisRaw(RewiredActions.Look_Vertical);
        // Look values pass through a squared response curve; the raw values remain in rawLookX and
        // rawLookY.
        lookX = AccelerateInput(rawLookX);
        lookY = AccelerateInput(rawLookY);
        mouseX = player.GetAxisRaw(RewiredActions.Mouse_Horizontal);
        mouseY = player.GetAxisRaw(RewiredActions.Mouse_Vertical);
        mouseLeftButtonPress = player.GetButtonDown(RewiredActions.Mouse_Left_Click);
        mouseLeftButtonHold = player.GetButton(RewiredActions.Mouse_Left_Click);
        mouseRightButtonPress = player.GetButtonDown(RewiredActions.Mouse_Right_Click);
        mouseRightButtonHold = player.GetButton(RewiredActions.Mouse_Right_Click);
        // The wheel becomes two flags with a 0.1 dead band, so small values set neither.
        float wheel = player.GetAxis(RewiredActions.MouseWheelUp);
        mouseWheelUp = (wheel > 0.1f);
        mouseWheelDown = (wheel < -0.1f);
        // Read from Unity's Input rather than Rewired; any change at all counts as movement.
        mousePosition.Set(Input.mousePosition.x, Input.mousePosition.y);
        mouseMoved = (mousePosition - lastMousePos).sqrMagnitude > 0f;
        lastMousePos = mousePosition;
        selectUpPress = player.GetButtonDown(RewiredActions.Up);
        selectDownPress = player.GetButtonDown(RewiredActions.Down);
        selectLeftPress = player.GetButtonDown(RewiredActions.Left);
        selectRightPress = player.GetButtonDown(RewiredActions.Right);
        selectUpHold = player.GetButton(RewiredActions.Up);
        selectDownHold = player.GetButton(RewiredActions.Down);
        selectLeftHold = player.GetButton(RewiredActions.Left);
        selectRightHold = player.GetButton(RewiredActions.Right);
        leftButtonPress = player.GetButtonDown(RewiredActions.Left_Shoulder_Button);
        rightButtonPress = player.GetButtonDown(RewiredActions.Right_Shoulder_Button);
        flyUp = player.GetAxis(RewiredActions.Fly_Up);
        flyDown = player.GetAxis(RewiredActions.Fly_Down);
        //Any AxisDirection
        combinedHorizontalAxis = Mathf.Abs(moveX) > Mathf.Abs(rawLookX) ? moveX : rawLookX;
        combinedHorizontalAxis = (selectLeftHold ? -1f : combinedHorizontalAxis);  
        combinedHorizontalAxis = selectRightHold ? 1f : combinedHorizontalAxis;
        //Any VerticalDirection
        combinedVerticalAxis = Mathf.Abs(moveY) > Mathf.Abs(rawLookY) ? moveY : rawLookY;
        // Down is applied last, so it wins over up.
        combinedVerticalAxis = selectUpHold ? 1f : combinedVerticalAxis;
        combinedVerticalAxis = selectDownHold ? -1f : combinedVerticalAxis;
        // True only on the frame an axis goes from about zero to nonzero. Holding at 0.7 gives one
        // press; it has to return to zero before another.
        horizontalAxisPress = (Mathf.Approximately(lastHorizontal, 0f) && !Mathf.Approximately(Mathf.Abs(combinedHorizontalAxis), 0f));
        verticalAxisPress = (Mathf.Approximately(lastVertical, 0f) && !Mathf.Approximately(Mathf.Abs(combinedVerticalAxis), 0f));
        lastHorizontal = combinedHorizontalAxis;
        lastVertical = combinedVerticalAxis;
        collectPress = player.GetButtonDown(RewiredActions.Collect);
        usePress = player.GetButtonDown(RewiredActions.Use);
        confirmPress = player.GetButtonDown(RewiredActions.Confirm);
        cancelPress = player.GetButtonDown(RewiredActions.Cancel);
        pausePress = player.GetButtonDown(RewiredActions.Pause);
        fireHold = player.GetButton(RewiredActions.Fire);
        // Fire presses are dropped while paused and on the first frame after unpausing, because
        // wasPaused still holds last frame's value here.
        firePress = (wasPaused ? false : player.GetButtonDown(RewiredActions.Fire));
        wasPaused = Time.timeScale < 1f;// Paused Ingame.
        jumpPress = player.GetButtonDown(RewiredActions.Jump);
        // Includes the press frame, so jumpHold is never false while jumpPress is true.
        jumpHold = jumpPress || player.GetButton(RewiredActions.Jump);
        crouchHold = player.GetButton(RewiredActions.Crouch);
        crouchPress = player.GetButtonDown(RewiredActions.Crouch);
        zoomHold = player.GetButton(RewiredActions.Zoom);
        chooseSpellHold = player.GetButton(RewiredActions.Choose_Spell);
        openCraftingPress = player.GetButtonDown(RewiredActions.Open_Crafting);
        spell1 = player.GetButtonDown(RewiredActions.Spell_1);
        spell2 = player.GetButtonDown(RewiredActions.Spell_2);
        spell3 = player.GetButtonDown(RewiredActions.Spell_3);
        spell4 = player.GetButtonDown(RewiredActions.Spell_4);
        spell5 = player.GetButtonDown(RewiredActions.Spell_5);
        spell6 = player.GetButtonDown(RewiredActions.Spell_6);
        spell7 = player.GetButtonDown(RewiredActions.Spell_7);
        spell8 = player.GetButtonDown(RewiredActions.Spell_8);
        spell9 = player.GetButtonDown(RewiredActions.Spell_9);
        toggleMap = player.GetButtonDown(RewiredActions.Toggle_Map);
    }
    /// <summary>
    /// The motor enum value is passed as the motor index, for every joystick of this player that
    /// supports vibration and has at least one motor.
    /// </summary>
    public void VibrateDuration(VibrationMotor motor, float amount, float duration)
    {
        foreach (Rewired.Joystick joystick in player.controllers.Joysticks)
        {
            if (!joystick.supportsVibration) { continue; } // joystick doesn't support vibration
            if (joystick.vibrationMotorCount > 0)
            { // set the motor to play
                joystick.SetVibration((int)motor, amount, duration);
            }
        }
    }
    /// <summary>
    /// Simplifies to input times its own magnitude times smoothDeltaTime times 60, so the sign is
    /// kept and small inputs shrink. At 60 fps, 0.5 gives about 0.25 and -1 gives about -1.
    /// </summary>
    float AccelerateInput(float input)
    {
        float accel = 0.25f * input * (Mathf.Abs(input) * 4) * Time.smoothDeltaTime * 60f;
        return accel;
    }
    /// <summary>
    /// Finds the action in category 0 by descriptive name and reads its first binding in the
    /// player's first keyboard map of USER_CATEGORY_ID, layout 0. Returns "None" when the name
    /// matches no action or the action is unbound.
    /// </summary>
    public string GetKeyboardKeyNameForAction(string actionName)
    {
        ControllerMap currentMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, USER_CATEGORY_ID);
        foreach (InputAction action in ReInput.mapping.ActionsInCategory(0))
        {
            if (action.descriptiveName == actionName)
            {
                ActionElementMap elementMap = currentMap.GetFirstElementMapWithAction(action.id);
                if(elementMap != null)
                {
                    return elementMap.elementIdentifierName;
                }
                else
                {
                    return "None";
                }
            }
        }
        return "None";
    }
    public string GetControllerKeyNameForAction(string actionName)
    {
        ControllerMap currentMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, 0, USER_CATEGORY_ID);
        // No joystick map in that category means no key name, so the result is "None".
        if (currentMap != null) //If we have connections
        {
            foreach (InputAction action in ReInput.mapping.ActionsInCategory(0))
            {
                if (action.descriptiveName == actionName)
                {
                    ActionElementMap elementMap = currentMap.GetFirstElementMapWithAction(action.id);
                    if (elementMap != null)
                    {
                        return elementMap.elementIdentifierName;
                    }
                    else
                    {
                        return "None";
                    }
                }
            }
        }
        return "None";
    }
    /// <summary>
    /// For example, "Space / None" when no joystick binding exists.
    /// </summary>
    public string GetKeyNamesSeparated(string actionName)
    {
        string keyboard = GetKeyboardKeyNameForAction(actionName);
        string controller = GetControllerKeyNameForAction(actionName);
        return keyboard + " / " + controller;
    }
    /// <summary>
    /// Keeps only the dominant axis and snaps it to -1, 0 or 1: (0.3, -0.7) gives (0, -1). With
    /// equal magnitudes both axes stay, so (0.5, 0.5) gives (1, 1).
    /// </summary>
    public Vector2 GetDigitalMoveVector()
    {
        Vector2 vec = Vector2.zero;
        vec.x = combinedHorizontalAxis;
        vec.y = combinedVerticalAxis;

        //Below does DPAD, Keyboard input
        if (Mathf.Abs(vec.x) < Mathf.Abs(vec.y))
        {
            vec.x = 0;
        }
        if (Mathf.Abs(vec.y) < Mathf.Abs(vec.x))
        {
            vec.y = 0;
        }
        if (vec.x < 0)
        {
            vec.x = -1;
        }
        if (vec.x > 0)
        {
            vec.x = 1;
        }
        if (vec.y < 0)
        {
            vec.y = -1;
        }
        if (vec.y > 0)
        {
            vec.y = 1;
        }
        return vec;
    }
    /// <summary>
    /// Same dominant-axis choice, but the magnitude is kept: (0.3, -0.7) gives (0, -0.7).
    /// </summary>
    public Vector2 GetAnalogMoveVector()
    {
        Vector2 vec = Vector2.zero;
        vec.x = combinedHorizontalAxis;
        vec.y = combinedVerticalAxis;

        //Below does DPAD, Keyboard input
        if (Mathf.Abs(vec.x) < Mathf.Abs(vec.y))
        {
            vec.x = 0;
        }
        if (Mathf.Abs(vec.y) < Mathf.Abs(vec.x))
        {
            vec.y = 0;
        }
        return vec;
    }
    /// <summary>
    /// Each device type's maps are cleared and replaced only when saved data was found for it.
    /// Joystick lists are gathered in the same order as player.controllers.Joysticks, so the index
    /// in the second loop pairs each joystick with its own list.
    /// </summary>
    private void LoadSavedControllerMaps()
    {
        // Load the saved data
        List<string> keyboardMapData = LoadUserControllerMapsXML(player, ControllerType.Keyboard, ReInput.controllers.Keyboard);
        List<string> mouseMapData = LoadUserControllerMapsXML(player, ControllerType.Mouse, ReInput.controllers.Mouse);
        bool joysticksFound = false;
        List<List<string>> joystickMapData = new List<List<string>>();
        foreach (Joystick joystick in player.controllers.Joysticks)
        {
            List<string> temp = LoadUserControllerMapsXML(player, ControllerType.Joystick, joystick);
            joystickMapData.Add(temp);
            if (temp.Count > 0)
            {
                joysticksFound = true;
            }
        }

        // Load the data into the Player
        if (keyboardMapData.Count > 0)
        {
            // Erase all existing Keyboard user Maps
            player.controllers.maps.ClearMaps(ControllerType.Keyboard, true); //clears all maps, including assigned
            // Add the loaded maps to the Player
            player.controllers.maps.AddMapsFromXml(ControllerType.Keyboard, 0, keyboardMapData);
        }
        // If any joystick has saved data, every joystick map is cleared, and a joystick with no
        // saved data gets an empty list.
        if (joysticksFound)
        {
            // Erase all existing Joystick user Maps
            player.controllers.maps.ClearMaps(ControllerType.Joystick, true); //clears all maps, including assigned
            // Add the loaded maps to the Player to their respective Joystick
            int joystickIndex = 0;
            foreach (Joystick joystick in player.controllers.Joysticks)
            {
                player.controllers.maps.AddMapsFromXml(ControllerType.Joystick, joystick.id, joystickMapData[joystickIndex]);
                joystickIndex++;
            }
        }
        if (mouseMapData.Count > 0)
        {
            // Erase all existing Mouse user Maps
            player.controllers.maps.ClearMaps(ControllerType.Mouse, true); //clears all maps, including assigned
            // Add the loaded maps to the Player
            player.controllers.maps.AddMapsFromXml(ControllerType.Mouse, 0, mouseMapData);
        }
        //Enable all maps in user category
        foreach(ControllerMap map in player.controllers.maps.GetAllMapsInCategory("User"))
        {
            map.enabled = true;
        }
    }
    /// <summary>
    /// Gathers one XML string for each user-assignable category and layout combination that has
    /// saved data, and skips those without it; an empty list means nothing was saved for this
    /// controller.
    /// </summary>
    List<string> LoadUserControllerMapsXML(Player player, ControllerType controllerType, Controller controller)
    {
        List<string> mapData = new List<string>();

        // Loop through all user-assignable map categories, then load all maps in those categories
        IList<InputMapCategory> cats = ReInput.mapping.MapCategories;
        for (int catIndex = 0; catIndex < cats.Count; catIndex++)
        {
            InputMapCategory cat = cats[catIndex];
            if (!cat.userAssignable)
            {
                continue;
            }
            // Load all of the Maps in this Category
            IList<InputLayout> layouts = ReInput.mapping.MapLayouts(controllerType);
            for (int j = 0; j < layouts.Count; j++)
            {
                InputLayout layout = layouts[j];

                // Load the ControllerMap XML data
                string layoutData = LoadControllerMapXml(player, controllerType, cat.id, layout.id, controller);
                if (layoutData == string.Empty)
                { //No data found. Ignore.
                    continue;
                }

                // Add the ControllerMap XML to the list
                mapData.Add(layoutData);
            }
        }
        return mapData;
    }
    string LoadControllerMapXml(Player player, ControllerType controllerType, int categoryId, int layoutId, Controller controller)
    {
        // Builds a key such as
        // base|dataType=ControllerMap|controllerMapType=...|categoryId=11|layoutId=0|hardwareIdentifier=...,
        // with the hardware type GUID appended for joysticks. Any field that differs from the
        // saved key gives string.Empty.
        string key = GetBasePlayerPrefsKey(player);

        key += "|dataType=ControllerMap";
        key += "|controllerMapType=" + controller.mapTypeString;
        key += "|categoryId=" + categoryId + "|layoutId=" + layoutId;

        key += "|hardwareIdentifier=" + controller.hardwareIdentifier;
        if (controllerType == ControllerType.Joystick)
        {
            Joystick joystick = (Joystick)controller;
            key += "|hardwareGuid=" + joystick.hardwareTypeGuid.ToString();
        }
        // Make sure the Player has saved data
        if (!PlayerPrefs.HasKey(key))
        {
            return string.Empty;
        }

        // Return the XML data
        return PlayerPrefs.GetString(key); //Maps are out xml data.
    }
    public string GetBasePlayerPrefsKey(Player player) //This player name needs to match the saved data key or this will be empty.
    {
        string key = playerPrefsBaseKey;
        key += "|playerName=" + player.name;
        return key;
    }
}
