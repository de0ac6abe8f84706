/*
 * Shows a sequence of tutorial panels each time this object is enabled, moving one panel forward
 * per confirm, use or left-click and closing on cancel or after the last panel. Awake hides the
 * container and every panel, and OnEnable starts PlayTutorial. PlayTutorial polls InputControl
 * once per frame, then hides everything and asks the tabbed panels to show tab 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HowToPlayManager : MonoBehaviour
{
    public ArgonTabbedPanels tabbledPanels;
    public GameObject panel;
    public GameObject[] panels;
    public AudioClip nextClip;
    public AudioClip startTutorial;
    private InputControl input;
    private AudioSource source;
    
    private void Awake()
    {
        input = InputControl.instance;

        panel.SetActive(false);
        source = SoundUtils.AddAudioSource(gameObject, false);
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
    }

    public void OnEnable()
    {
        StartCoroutine(PlayTutorial(panels));
    }

    /// <summary>
    /// The coroutine needs at least one panel, because it shows panels[0] before reading any input.
    /// </summary>
    IEnumerator PlayTutorial(GameObject[] panels)
    {
        source.PlayOneShot(startTutorial, 1);
        panel.SetActive(true);
        panels[0].SetActive(true);

        // wait a frame to avoid using this buttons press on the first panel
        yield return null;

        int index = 0;
        while (true)
        {
            if (input.confirmPress || input.usePress || input.mouseLeftButtonPress)
            {
                // The index counts advancing presses. With 3 panels, the third press makes index
                // 3, which is not below 3, so the loop exits and everything is hidden instead of
                // showing a fourth panel.
                index++;
                if (index < panels.Length)
                {
                    panels[index-1].SetActive(false);
                    panels[index].SetActive(true);
                    source.PlayOneShot(nextClip, 1);
                } else
                {
                    break;
                }
            }

            // Cancel is checked after the advance check, so a frame with both presses still exits.
            if (input.cancelPress)
            {
                break;
            }

            yield return null;
        }

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }

        panel.SetActive(false);

        // After closing, the tutorial returns the tabbed menu to its first tab.
        tabbledPanels.ShowPanel(0);
    }
}
