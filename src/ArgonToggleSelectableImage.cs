using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A checkbox: a click on its selectable flips it, shows or hides the check image and raises
/// stateChanged; SetState from code raises nothing.
/// </summary>
public class ArgonToggleSelectableImage : MonoBehaviour {

    public Image checkImage;
    public UnityEvent stateChanged;

    private bool state;

    public void OnClick() {
        SetState(!state);
        stateChanged.Invoke();
    }

    public void SetState(bool on) {
        state = on;
        if (checkImage != null) {
            checkImage.enabled = on;
        }
    }

    public bool GetState() {
        return state;
    }
}
