using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One element of a menu. The selection manager moves between elements along the up/down/left/right
/// links and clicks the selected one on confirm. Select, deselect and click are passed on to the
/// other scripts of this object as OnSelect/OnDeselect/OnClick, and click and cancel also to the
/// events wired in the inspector.
/// </summary>
public class ArgonSelectable : MonoBehaviour {

    [Header("Navigation")]
    public ArgonSelectable up;
    public ArgonSelectable down;
    public ArgonSelectable left;
    public ArgonSelectable right;

    [Header("Events")]
    public UnityEvent onClick;
    public UnityEvent onCancel;

    [HideInInspector]
    public ArgonSelectionManager manager;
    [HideInInspector]
    public bool isSelected;

    private RectTransform rectTransform;
    private InputControl input;

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
        if (manager == null) {
            manager = ArgonSelectionManager.FindSelectionManager(transform);
        }
    }

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        if (manager == null || !manager.enabled || rectTransform == null) {
            return;
        }
        // The mouse: moving over an element selects it, a left click on the selected element
        // clicks it.
        if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, input.mousePosition)) {
            return;
        }
        if (!isSelected && input.mouseMoved) {
            manager.SetCurrentSelection(this);
        }
        else if (isSelected && input.mouseLeftButtonPress) {
            Click();
        }
    }

    public void Select() {
        isSelected = true;
        CallOnSiblings(this, "OnSelect");
    }

    public void Deselect() {
        isSelected = false;
        CallOnSiblings(this, "OnDeselect");
    }

    public void Click() {
        CallOnSiblings(this, "OnClick");
        onClick.Invoke();
    }

    public void Cancel() {
        onCancel.Invoke();
    }

    /// <summary>
    /// Calls a public method without arguments on the other scripts of the object, directly (as an
    /// inspector-wired event does), so it also reaches objects that are hidden at the time.
    /// </summary>
    public static void CallOnSiblings(Component self, string methodName) {
        foreach (MonoBehaviour script in self.GetComponents<MonoBehaviour>()) {
            if (script == self) {
                continue;
            }
            System.Reflection.MethodInfo method = script.GetType().GetMethod(methodName, System.Type.EmptyTypes);
            if (method != null) {
                method.Invoke(script, null);
            }
        }
    }
}
