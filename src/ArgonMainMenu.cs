/*
 * Shows the continue button only when the load menu holds at least one save file, and selects
 * either it or the new-game button. It also relinks the up/down navigation so the list wraps
 * around a hidden continue button. Runs on Start and again each time the menu is enabled.
 */
using UnityEngine;

public class ArgonMainMenu : MonoBehaviour {

    public ArgonSelectionManager selectionManager;
    public ArgonLoadGame loadGame;

    [Header("Continue Feature")]
    public ArgonSelectable continueButton;
    public ArgonSelectable newButton;
    public ArgonSelectable exitButton;

    private void Start() {
        ToggleContinueButton();
    }

    private void OnEnable() {
        ToggleContinueButton();
    }

    private void ToggleContinueButton() {
        if (loadGame.files.Count > 0) {
            continueButton.gameObject.SetActive(true);
            selectionManager.SetCurrentSelection(continueButton);
            // New and exit are linked through continue when it is visible, and linked directly to
            // each other when it is hidden.
            newButton.up = continueButton;
            exitButton.down = continueButton;
        }
        else {
            selectionManager.SetCurrentSelection(newButton);
            continueButton.gameObject.SetActive(false);
            newButton.up = exitButton;
            exitButton.down = newButton;
        }
    }

    
}
