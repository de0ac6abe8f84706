/*
 * Drives the new-game menu. Choosing a mode shows a confirmation panel with text for that mode.
 * Confirming creates fresh save data with mode flags and starting values, saves it, stops the menu
 * music and activates the intro cutscene object. Option 0 is Explorer, 1 is Nightmare and 2 is
 * Permadeath.
 */
using UnityEngine;
using TMPro;

public class ArgonNewGame : MonoBehaviour {

    [Header("Main Panels")]
    public GameObject newGameCutscene;
    public GameObject newPanel;

    [Header("Confirm New Game")]
    public GameObject confirmNewPanel;
    public TextMeshProUGUI confirmInstructions;
    public ArgonSelectable yesSelectable;

    [Header("Misc")]
    public CanvasGroup black;
    public ArgonSelectionManager selectionManager;
    public GameObject mainMusic;

    [Header("Option Buttons")]
    public GameObject defaultButton;
    public Sprite active;
    public Sprite inactive;
    public GameObject[] optionButtons;

    private int selectedOption;

    private void Start() {
        SetSelectedOption(0);
    }

    private void OnEnable() {
        newPanel.SetActive(true);
        confirmNewPanel.SetActive(false);
        newGameCutscene.SetActive(false);
    }

    private void SetSelectedOption(int option) {
        selectedOption = option;
    }

    public void SetOption(int option) {
        SetSelectedOption(option);
        // Any option other than 0 to 2 leaves the text as just "Start new ".
        string startSentence = "Start new ";

        if (selectedOption == 0) {
            startSentence += "Explorer game?";
        }
        else if (selectedOption == 1) {
            startSentence += "Nightmare game?";
        }
        else if (selectedOption == 2) {
            startSentence += "Permadeath game?";
              
        }
        confirmInstructions.text = startSentence;
        newPanel.SetActive(false);
        confirmNewPanel.SetActive(true);
        // The yes button is pushed onto the selection stack, so CancelNewGame can pop back to the
        // selection that was active before.
        selectionManager.PushSelectionOntoStack(yesSelectable);
    }

    public void CancelNewGame() {
        newPanel.SetActive(true);
        confirmNewPanel.SetActive(false);
        selectionManager.PopSelectionStack();
    }

    public void LaunchNewGame() {
        SaveLoad manager = SaveLoad.instance;

        manager.CreateNewGameData();
        // All three mode flags are cleared first, so only the chosen mode's flag ends up set to 1.
        SaveLoad.instance.SetInt("explorer_mode", 0);
        SaveLoad.instance.SetInt("nightmare_mode", 0);
        SaveLoad.instance.SetInt("hardcore_mode", 0);

        // Explorer gets NIGHTMARE 2 and ANCIENT_SCROLL 1, and Nightmare gets NIGHTMARE 1. Any
        // other option falls through to the hardcore flag, with neither value set here.
        if (selectedOption == 0) {
            manager.SetInt(
                Collectables.NIGHTMARE.ToString(), 2
            );
            manager.SetInt(
                Collectables.ANCIENT_SCROLL.ToString(), 1
            );
            SaveLoad.instance.SetInt("explorer_mode", 1);
        } else if(selectedOption == 1) {
            manager.SetInt(
                Collectables.NIGHTMARE.ToString(), 1
            );
            SaveLoad.instance.SetInt("nightmare_mode", 1);
        } else {
            SaveLoad.instance.SetInt("hardcore_mode", 1);
        }

        // The new data is written to disk before the music stops and the cutscene starts.
        SaveLoad.instance.SaveCurrentGame();

        AudioSource[] musics = mainMusic.GetComponents<AudioSource>();
        foreach(AudioSource m in musics) {
            m.Stop();
        }

        newPanel.SetActive(false);
        confirmNewPanel.SetActive(false);
        // The selection manager is disabled so menu navigation stops responding while the cutscene
        // plays.
        selectionManager.enabled = false;
        newGameCutscene.SetActive(true);
    }
}
