/*
 * One row of the load list. It shows a save's location, play time and start date. While the row is
 * selected, a left mouse press with the pointer over it launches the selected save.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ArgonLoadItemUI : MonoBehaviour {

    public Image itemBackground;

    [HeaderAttribute("Attributes of the saved game")]
    public TextMeshProUGUI locationText;
    public TextMeshProUGUI hoursPlayedText;
    public TextMeshProUGUI dateStartedText;

    [HideInInspector]
    public ArgonLoadGame loadGame;

    private bool selected;
    private float timeSelected;
    private RectTransform rectTransform;
    private InputControl input;
    
    void Awake() {
        input = InputControl.instance;
        rectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        if (!selected) {
            return;
        }

        // Unscaled time keeps this delay running even when the time scale is zero.
        timeSelected += Time.unscaledDeltaTime;
        
        // Presses within the first 0.1 s after the row becomes selected are ignored, so a press in
        // those frames does not also start loading.
        if(timeSelected > 0.1f) {
            bool pointing = RectTransformUtility.RectangleContainsScreenPoint(
                rectTransform, input.mousePosition
            );
            if (pointing && input.mouseLeftButtonPress) {
                loadGame.LaunchLoadGame();
            }
        }
    }   

    public void SetSelected() {
        // The timer resets only on a change from unselected, so repeated calls while the row stays
        // selected do not restart the delay.
        if (!selected) {
            timeSelected = 0f;
        }

        selected = true;
    }
    public void SetUnSelected() {
        selected = false;
    }
}
