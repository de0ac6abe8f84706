using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of the controls list: an action (or one pole of an axis action) with the key, mouse
/// button and pad element bound to it. ControlsUI fills it; a mouse click on the row while it is the
/// selected row opens the key prompt for it.
/// </summary>
public class ArgonControlListItem : MonoBehaviour {

    [Header("Texts")]
    public TextMeshProUGUI actionText;
    public TextMeshProUGUI keyText;
    public TextMeshProUGUI mouseText;
    public TextMeshProUGUI joystickText;

    [HideInInspector]
    public InputAction inputAction;
    [HideInInspector]
    public AxisRange axisRange;
    [HideInInspector]
    public Pole pole;
    [HideInInspector]
    public ControlsUI controlsUI;

    private bool selected;
    private float timeSelected;
    private RectTransform rectTransform;

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        if (!selected) {
            return;
        }

        // Ignores clicks for 0.1 s after selection, so the click that selected the row does not
        // also open the prompt.
        timeSelected += Time.unscaledDeltaTime;
        InputControl input = InputControl.instance;
        if (timeSelected > 0.1f && input.mouseLeftButtonPress
            && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, input.mousePosition)) {
            controlsUI.StartPollingForInput();
        }
    }

    public void SetSelected() {
        if (!selected) {
            timeSelected = 0f;
        }
        selected = true;
    }

    public void SetUnSelected() {
        selected = false;
    }
}
