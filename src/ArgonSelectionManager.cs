using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the selected element of one menu tree and moves it with the menu input: up/down and
/// left/right follow the element's links, confirm clicks it, cancel runs its cancel event. A
/// pushed selection remembers the one it replaced, so a pop returns to it.
/// </summary>
public class ArgonSelectionManager : MonoBehaviour {

    [HideInInspector]
    public ArgonSelectable currentSelection;

    private Stack<ArgonSelectable> selectionStack = new Stack<ArgonSelectable>();
    private InputControl input;

    public static ArgonSelectionManager FindSelectionManager(Transform t) {
        for (; t != null; t = t.parent) {
            ArgonSelectionManager manager = t.GetComponent<ArgonSelectionManager>();
            if (manager != null) {
                return manager;
            }
        }
        return null;
    }

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        // A selection on a hidden panel takes no input.
        if (currentSelection == null || !currentSelection.gameObject.activeInHierarchy) {
            return;
        }

        if (input.verticalAxisPress) {
            Move(input.combinedVerticalAxis > 0f ? currentSelection.up : currentSelection.down);
        }
        else if (input.horizontalAxisPress) {
            Move(input.combinedHorizontalAxis < 0f ? currentSelection.left : currentSelection.right);
        }
        else if (input.confirmPress) {
            currentSelection.Click();
        }
        else if (input.cancelPress) {
            currentSelection.Cancel();
        }
    }

    private void Move(ArgonSelectable target) {
        if (target != null && target.gameObject.activeInHierarchy) {
            SetCurrentSelection(target);
        }
    }

    public void SetCurrentSelection(ArgonSelectable selectable) {
        if (selectable == currentSelection) {
            return;
        }
        if (currentSelection != null) {
            currentSelection.Deselect();
        }
        currentSelection = selectable;
        if (selectable != null) {
            selectable.manager = this;
            selectable.Select();
        }
    }

    /// <summary>
    /// Pushing the element that is already selected does nothing, so a double push needs one pop.
    /// </summary>
    public void PushSelectionOntoStack(ArgonSelectable selectable) {
        if (selectable == currentSelection) {
            return;
        }
        selectionStack.Push(currentSelection);
        SetCurrentSelection(selectable);
    }

    public void PopSelectionStack() {
        if (selectionStack.Count > 0) {
            SetCurrentSelection(selectionStack.Pop());
        }
    }
}
