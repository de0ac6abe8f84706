using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onClick on a left click inside its rectangle, while enabled.
/// </summary>
public class ArgonClickableButton : MonoBehaviour {

    public UnityEvent onClick;

    private RectTransform rectTransform;
    private InputControl input;

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        if (input.mouseLeftButtonPress && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, input.mousePosition)) {
            onClick.Invoke();
        }
    }
}
