/*
 * Lets the player rebind controls. A scroll list is rebuilt from the user keyboard, mouse and
 * joystick maps of the first player. Pressing remap on a row opens a "press any key" panel, and
 * Update polls until a key or button arrives. StopPollingForInput writes that element into the
 * matching map, saves every map to PlayerPrefs as XML, and rebuilds the list. A reset path
 * restores default maps after a confirmation panel. Each list row carries its action, axis range
 * and pole, so a later remap reads them back from the selected row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;
using UnityEngine.Events;

public class ControlsUI : MonoBehaviour
{
    [Header("Go Back")]
    public UnityEvent goBack;

    [Header("Action List View")]
    public GameObject actionListView;
    public ArgonScrollList actionList;
    public ArgonSelectable remapButton;

    [Header("Press Any Key View")]
    public GameObject pressAnyKeyPanel;
    public TextMeshProUGUI pressAnyKeyInstructions;
    public ArgonSelectable pressAnyKey;

    [Header("Confirm Reset")]
    public GameObject confirmResetPanel;
    public ArgonSelectable confirmResetButton;
    public ArgonSelectable cancelResetButton;

    /// <summary>
    /// Gates PollForInput. Set by StartPollingForInput and cleared by StopPollingForInput.
    /// </summary>
    private bool pollForInput;
    /// <summary>
    /// Unscaled seconds since polling began. Input is ignored until it reaches 0.1.
    /// </summary>
    private float delayPolling;
    /// <summary>
    /// The first Rewired player, fetched in Start. Methods that touch maps need Start to have run.
    /// </summary>
    private Player player;
    /// <summary>
    /// Map category id passed to every GetFirstMapInCategory call here.
    /// </summary>
    private int userMapId;
    private ArgonSelectionManager selManager;

    private void Awake()
    {
        // Found in Awake, so it is ready before any panel changes selection.
        selManager = ArgonSelectionManager.FindSelectionManager(transform);
    }


    void Start()
    {
        player = ReInput.players.GetPlayer(0);
        userMapId = InputControl.USER_CATEGORY_ID;

        ReloadActionsList();
    }

    private void OnEnable()
    {
        // Each time the menu is enabled it opens on the action list view.
        actionListView.SetActive(true);
    }


    private void Update()
    {
        PollForInput();
    }

    public void GoBack()
    {
        goBack.Invoke();
    }

    private void PollForInput()
    {
        if (pollForInput == false)
            return;
        
        // Unscaled time keeps the delay counting even when Time.timeScale is zero.
        delayPolling += Time.unscaledDeltaTime;
        if (delayPolling < 0.1f)
            return;
        
        ArgonControlListItem listItem = actionList.GetSelectedItem().gameObject.GetComponent<ArgonControlListItem>();
        InputAction inputAction = listItem.inputAction;

        // The keyboard is polled for every action type, axis or button.
        ControllerPollingInfo info = player.controllers.polling.PollControllerForFirstButtonDown(ControllerType.Keyboard, 0);
        if (info.success)
        {
            StopPollingForInput(info);
            return;
        }

        // Mouse and joystick are polled only for button actions. An axis row can only take a
        // keyboard key.
        if (inputAction.type == InputActionType.Button)
        {
            ControllerPollingInfo mouseInfo = player.controllers.polling.PollControllerForFirstButtonDown(ControllerType.Mouse, 0);
            if (mouseInfo.success)
            {
                StopPollingForInput(mouseInfo);
                return;
            }

            ControllerPollingInfo joystickInfo = player.controllers.polling.PollControllerForFirstElementDown(ControllerType.Joystick, 0);
            if (joystickInfo.success)
            {
                StopPollingForInput(joystickInfo);
                return;
            }
        }
    }

    public void StartPollingForInput()
    {
        // Restarts the 0.1 second wait before any input is accepted.
        delayPolling = 0.0f;
        pollForInput = true;
        pressAnyKeyPanel.SetActive(true);
        actionListView.SetActive(false);

        ArgonControlListItem listItem = actionList.GetSelectedItem().gameObject.GetComponent<ArgonControlListItem>();
        // The prompt names the selected row, e.g. "Press Any Key For: Jump" for a row whose action
        // text is Jump.
        pressAnyKeyInstructions.text = "Press Any Key For: " + listItem.actionText.text;
        selManager.SetCurrentSelection(pressAnyKey);
    }

    public void StopPollingForInput(ControllerPollingInfo pollingInfo)
    {
        // Hides the prompt and returns focus to the remap button before the maps are edited.
        pollForInput = false;
        pressAnyKeyPanel.SetActive(false);
        actionListView.SetActive(true);
        selManager.SetCurrentSelection(remapButton);

        ArgonControlListItem listItem = actionList.GetSelectedItem().gameObject.GetComponent<ArgonControlListItem>();
        InputAction inputAction = listItem.inputAction;

        // Keyboard Mouse
        if (pollingInfo.controllerType == ControllerType.Keyboard)
        {
            ControllerMap keyboardMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, userMapId);

            ActionElementMap dupeKeyboardMap = null;
            var keyboardList = keyboardMap.GetButtonMapsWithAction(inputAction.id);
            // Searches for an existing key on this action with the same pole as the row. For an
            // axis, the positive and negative keys are separate rows, so each row replaces only
            // its own side.
            for (int k = 0; k < keyboardList.Length; ++k)
            {
                if (keyboardList[k].axisContribution == listItem.pole)
                {
                    dupeKeyboardMap = keyboardList[k];
                    break;
                }
            }

            if (dupeKeyboardMap == null)
            {
                // No key exists for this action and pole, so a new one is made from the row's axis
                // range and pole. The element id of -1 leaves the key itself to identify the
                // element.
                ElementAssignment elementAssignment = new ElementAssignment(pollingInfo.controllerType, pollingInfo.elementType, -1, listItem.axisRange, pollingInfo.keyboardKey, ModifierKeyFlags.None, listItem.inputAction.id, listItem.pole, false);
                keyboardMap.ReplaceOrCreateElementMap(elementAssignment);
            }
            else
            {
                // Replaces the key in place, keeping the old map id and its axis contribution.
                keyboardMap.ReplaceElementMap(dupeKeyboardMap.id, inputAction.id, dupeKeyboardMap.axisContribution, pollingInfo.keyboardKey, ModifierKeyFlags.None);
            }
        }
        else if (pollingInfo.controllerType == ControllerType.Mouse)
        {
            ControllerMap mouseMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, userMapId);

            // if dupe mouse button, delete other
            var mouseButtonList = mouseMap.GetButtonMaps();
            // Any mapping of the same mouse button to a user-assignable action is deleted,
            // including one on this action. A button thus drives one remappable action, and
            // mappings of non-assignable actions stay.
            for (int k = 0; k < mouseButtonList.Length; ++k)
            {
                int mapId = mouseButtonList[k].elementIdentifierId;
                if (mapId != pollingInfo.elementIdentifierId)
                    continue;

                // only delete the mapping if its action is user assignable
                bool actionAssignable = false;
                // Looks up the mapped action by id to read its userAssignable flag. An id not
                // found in category 0 counts as not assignable, so it is kept.
                IEnumerable<InputAction> actions = ReInput.mapping.ActionsInCategory(0);
                foreach(InputAction action in actions)
                {
                    if (action.id != mouseButtonList[k].actionId)
                        continue;

                    actionAssignable = action.userAssignable;
                    break;
                }

                if (actionAssignable == false)
                    continue;
                
                mouseMap.DeleteElementMap(mouseButtonList[k].id);
            }

            // get first mouse button mapped to this action
            ActionElementMap dupeMouseMap = null;
            // Runs after the deletions above, so a mapping that used this same button is already
            // gone and cannot be found here.
            var mouseList = mouseMap.GetButtonMapsWithAction(inputAction.id);
            for (int k = 0; k < mouseList.Length; ++k)
            {
                if (mouseList[k].axisContribution == listItem.pole)
                {
                    dupeMouseMap = mouseList[k];
                    break;
                }                
            }

            if (dupeMouseMap == null)
            {
                // add button
                ElementAssignment elementAssignment = new ElementAssignment(pollingInfo.controllerType, pollingInfo.elementType, pollingInfo.elementIdentifierId, AxisRange.Positive, KeyCode.None, ModifierKeyFlags.None, inputAction.id, Pole.Positive, false);
                mouseMap.ReplaceOrCreateElementMap(elementAssignment);
            }
            else
            {
                // replace button
                mouseMap.ReplaceElementMap(dupeMouseMap.id, inputAction.id, dupeMouseMap.axisContribution, pollingInfo.elementIdentifierId, pollingInfo.elementType, AxisRange.Positive, false);
            }   
        }
        
        // Saving before reloading means the rebuilt list and the stored XML both reflect the new
        // binding.
        SavePlayerControllerMaps();
        ReloadActionsList();
    }

    public void AskResetControlSettings()
    {
        actionListView.SetActive(false);
        confirmResetPanel.SetActive(true);
        // Focus starts on cancel, so a stray confirm press does not reset everything.
        selManager.SetCurrentSelection(cancelResetButton);
    }

    public void CancelResetControlSettings()
    {
        actionListView.SetActive(true);
        confirmResetPanel.SetActive(false);
        selManager.SetCurrentSelection(remapButton);
    }

    public void ConfirmResetControlSettings()
    {
        actionListView.SetActive(true);
        confirmResetPanel.SetActive(false);
        selManager.SetCurrentSelection(remapButton);

        ResetUserControlSettings();
    }

    public void ResetUserControlSettings()
    {
        // Default maps are loaded for all three controller types, not only the ones shown in the
        // list.
        player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
        player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
        player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);

        // Every map in the "User" category is then enabled.
        IEnumerable<ControllerMap> maps = player.controllers.maps.GetAllMapsInCategory("User");
        foreach(var map in maps)
        {
            map.enabled = true;
        }

        // Saving overwrites the stored custom bindings with the defaults.
        SavePlayerControllerMaps();
        ReloadActionsList();
    }

    public void ReloadActionsList()
    {
        // get current selection
        int currentSelection = actionList.GetSelectedIndex();
        actionList.ClearItems();

        // re-add elements to action list
        ControllerMap keyboardMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, userMapId);
        ControllerMap mouseMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, userMapId);
        ControllerMap joyStickMap = player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, 0, userMapId);

        IEnumerable<InputAction> actions = ReInput.mapping.ActionsInCategory(0);
        foreach (InputAction action in actions)
        {
            if (action.userAssignable == false)
                continue;

            string actionName;
            string keyKeyName;
            string mouseKeyName;
            string joyStickKeyName;

            // default is positive
            AxisRange axisRange = AxisRange.Positive;
            Pole pole = Pole.Positive;

            // if action is axis then double it for positive and negative
            if (action.type == InputActionType.Axis)
            {
                // An axis action gets one row per keyboard element mapped to it. An axis with no
                // keyboard mapping gets no row at all.
                var buttons = keyboardMap.GetElementMapsWithAction(action.id);
                for (int k = 0; k < buttons.Length; ++k)
                {
                    // axisContribution should either be Positive or Negative
                    if (buttons[k].axisContribution == Pole.Positive)
                    {
                        // The row's name, range and pole follow the element's contribution. For
                        // example, a key that pushes an axis negative gets the negative
                        // descriptive name, AxisRange.Negative and Pole.Negative.
                        actionName = action.positiveDescriptiveName;
                        axisRange = AxisRange.Positive;
                        pole = Pole.Positive;
                    }
                    else
                    {
                        actionName = action.negativeDescriptiveName;
                        axisRange = AxisRange.Negative;
                        pole = Pole.Negative;
                    }

                    keyKeyName = buttons[k] != null ? buttons[k].elementIdentifierName : string.Empty;
                    // Axis rows show "N/A" for mouse and joystick, matching PollForInput, which
                    // accepts only keyboard input for axes.
                    mouseKeyName = "N/A";
                    joyStickKeyName = "N/A";

                    AddActionToList(action, axisRange, pole, actionName, keyKeyName, mouseKeyName, joyStickKeyName);
                }
            }
            else if (action.type == InputActionType.Button)
            {
                // Falls back to the internal action name when the descriptive name is empty.
                actionName = action.descriptiveName != string.Empty ? action.descriptiveName : action.name;
                ActionElementMap k_actionMap = keyboardMap.GetFirstButtonMapWithAction(action.id);
                // Each column shows only the first element mapped to the action. Extra bindings
                // are not listed, and an unbound column is empty.
                keyKeyName = k_actionMap != null ? k_actionMap.elementIdentifierName : string.Empty;
                ActionElementMap m_actionMap = mouseMap.GetFirstButtonMapWithAction(action.id);
                mouseKeyName = m_actionMap != null ? m_actionMap.elementIdentifierName : string.Empty;
                // With no gamepad connected there is no joystick map.
                ActionElementMap j_actionMap = joyStickMap != null ? joyStickMap.GetFirstElementMapWithAction(action.id) : null;
                joyStickKeyName = j_actionMap != null ? j_actionMap.elementIdentifierName : string.Empty;

                AddActionToList(action, axisRange, pole, actionName, keyKeyName, mouseKeyName, joyStickKeyName);
            }
        }

        // set the current selection
        actionList.SetSelection(currentSelection, true);
    }

    public void AddActionToList(InputAction inputAction, AxisRange range, Pole pole, string name, string keyName, string mouseName, string joystickName)
    {
        // The row keeps the action, range and pole so StartPollingForInput and StopPollingForInput
        // can read them back from the selected item.
        GameObject listItem = actionList.AddItem().gameObject;
        ArgonControlListItem controlListItem = listItem.GetComponent<ArgonControlListItem>();
        controlListItem.inputAction = inputAction;
        controlListItem.axisRange = range;
        controlListItem.pole = pole;
        controlListItem.actionText.text = name;
        controlListItem.keyText.text = keyName;
        controlListItem.mouseText.text = mouseName;
        controlListItem.joystickText.text = joystickName;
        // Back-reference to this menu so the row can reach it.
        controlListItem.controlsUI = this;
    }

    private void SavePlayerControllerMaps()
    {
        // Save each controller map in XML format
        PlayerSaveData saveData = player.GetSaveData(true);
        // One PlayerPrefs entry is written per controller map, each holding that map's XML.
        foreach (ControllerMapSaveData mapSaveData in saveData.AllControllerMapSaveData)
        {
            string key = GetControllerMapPlayerPrefsKey(player, mapSaveData);
            PlayerPrefs.SetString(key, mapSaveData.map.ToXmlString());
        }

        // Save changes to disk
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds a key from the player's base key plus fields separated by "|": data type, map type,
    /// category id, layout id and hardware identifier. Joystick maps also add the hardware type
    /// GUID, so each gamepad model keeps its own entry.
    /// </summary>
    private string GetControllerMapPlayerPrefsKey(Player player, ControllerMapSaveData saveData)
    {
        string key = InputControl.instance.GetBasePlayerPrefsKey(player);
        key += "|dataType=ControllerMap";
        key += "|controllerMapType=" + saveData.mapTypeString;
        key += "|categoryId=" + saveData.map.categoryId + "|layoutId=" + saveData.map.layoutId;
        key += "|hardwareIdentifier=" + saveData.controllerHardwareIdentifier;
        if (saveData.mapType == typeof(JoystickMap))
        {
            key += "|hardwareGuid=" + ((JoystickMapSaveData)saveData).joystickHardwareTypeGuid.ToString();
        }
        return key;
    }

}
