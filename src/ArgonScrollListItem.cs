using UnityEngine;

/// <summary>
/// The root of one row of an ArgonScrollList; passes the list's selection on to the row's own
/// scripts as SetSelected/SetUnSelected.
/// </summary>
public class ArgonScrollListItem : MonoBehaviour {

    public void Select() {
        ArgonSelectable.CallOnSiblings(this, "SetSelected");
    }

    public void Deselect() {
        ArgonSelectable.CallOnSiblings(this, "SetUnSelected");
    }
}
