using UnityEngine;
using System.Collections;

/// <summary>
/// The first-level tutorial, started once the player stands in the world: its panels are shown one
/// after another, each press moving on and cancel ending it. A save that has played it
/// ("tutorial_played") skips it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public GameObject[] panels;
    public AudioClip nextClip;
    private InputControl input;
    private AudioSource source;

    void Awake()
    {
        input = InputControl.instance;
        source = SoundUtils.AddAudioSource(gameObject, false);
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
    }

    public void StartTutorial()
    {
        if (panels.Length == 0 || SaveLoad.instance.GetInt("tutorial_played") != 0)
        {
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(PlayTutorial());
    }

    IEnumerator PlayTutorial()
    {
        panels[0].SetActive(true);
        // wait a frame so the press that started the level does not skip the first panel
        yield return null;

        int index = 0;
        while (index < panels.Length && !input.cancelPress)
        {
            if (input.confirmPress || input.usePress || input.mouseLeftButtonPress)
            {
                panels[index].SetActive(false);
                index++;
                if (index < panels.Length)
                {
                    panels[index].SetActive(true);
                    source.PlayOneShot(nextClip, 1);
                }
            }
            yield return null;
        }

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
        SaveLoad.instance.SetInt("tutorial_played", 1);
        gameObject.SetActive(false);
    }
}
