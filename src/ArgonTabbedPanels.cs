using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows one panel of its list at a time; currentMenu is the index shown. Disabled, it shows none
/// (the title screen keeps it off during the splash).
/// </summary>
public class ArgonTabbedPanels : MonoBehaviour {

    public GameObject[] panels;
    public int currentMenu;
    public UnityEvent panelSwitched;

    void OnEnable() {
        ShowPanel(currentMenu);
    }

    void OnDisable() {
        foreach (GameObject panel in panels) {
            if (panel) panel.SetActive(false);
        }
    }

    public void ShowPanel(int index) {
        currentMenu = index;
        for (int i = 0; i < panels.Length; i++) {
            panels[i].SetActive(i == index);
        }
        panelSwitched.Invoke();
    }
}
