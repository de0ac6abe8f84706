using UnityEngine;
using TMPro;

/// <summary>
/// A button prompt: the key bound to an action, for the device last used, beside a label.
/// </summary>
public class ArgonInstructionText : MonoBehaviour {

    [Header("Action whose key is shown (descriptive name)")]
    public string actionName;
    public TextMeshProUGUI keyText;
    public TextMeshProUGUI labelText;

    private InputControl input;

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        keyText.text = input.lastActiveController == ActiveController.CONTROLLER
            ? input.GetControllerKeyNameForAction(actionName)
            : input.GetKeyboardKeyNameForAction(actionName);
    }

    public void SetLabel(string label) {
        labelText.text = label;
    }
}
