/*
 * Runs the end-of-level screen. On Start it dims the music while a finish loop plays, hides the
 * player, switches the camera, updates and saves stats, then reveals the title and each stat with
 * a popup sound of rising pitch. Update accepts confirm, use or left-click only after the sequence
 * sets useable. A press then starts the fade to level select, or to the end cutscene when the
 * saved biome is the last index of Biome.Labels. Clearing useable on the first press means the
 * fade coroutine starts only once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LevelCompleteScreen : MonoBehaviour
{
    public GameObject[] stats;
    public GameObject title;
    public GameObject upgrades;
    public GameObject instructions;
    public ToggleTargetCam camToggle;
    public AudioClip levelDoneClip;
    public AudioClip statPopupClip;

    private AudioSourceBank sources;
    private float levelDoneVolume = 1;
    private float statPopupVolume = 0.25f;

    public AudioClip levelDoneLoop;

    AudioLoopFader loopFader;

    InputControl input;

    /// <summary>
    /// This stays false until LevelDoneSequence finishes, so early presses are ignored.
    /// </summary>
    bool useable = false;

    private void Awake()
    {
        input = InputControl.instance;
        sources = new AudioSourceBank(gameObject, false, 4);

        loopFader = SoundUtils.AddLoopFader(gameObject, levelDoneLoop, false, 4, 3);

    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LevelDoneSequence());
    }

    // Update is called once per frame
    void Update()
    {
        if (useable)
        {
            if (input.usePress || input.confirmPress || input.mouseLeftButtonPress)
            {
                useable = false;

                // Only the last biome index goes to the end cutscene. With 6 labels, biome 5 ends
                // the game and biomes 0 to 4 go back to level select.
                if (SaveLoad.instance.GetInt("current_level_biome") != Biome.Labels.Length-1)
                {
                    ArgonMain.instance.StartCoroutine("FadeToLevelSelect"); 
                } else
                {
                    ArgonMain.instance.StartCoroutine("FadeToEndCutscene");
                }
            }
        }
    }

    /// <summary>
    /// Music volume falls linearly from 1 to 0 over 5 seconds (0.5 at 2.5 seconds), stays down for
    /// 15 seconds while the finish loop plays, then rises back over 5 seconds.
    /// </summary>
    IEnumerator FadeOutInMusic()
    {
        loopFader.play = true;

        float fadeOut = 5;
        while (fadeOut > 0)
        {
            MusicManager.instance.masterMusicVolume = fadeOut / 5;
            fadeOut -= Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(15);

        loopFader.play = false;

        float fadeIn = 0;
        while (fadeIn < 5)
        {
            MusicManager.instance.masterMusicVolume = fadeIn / 5;
            fadeIn += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator LevelDoneSequence()
    {
        StartCoroutine(FadeOutInMusic());

        TerrainManager.instance.lodDistance = 900;

        sources.PlayOneShot(levelDoneClip, levelDoneVolume);

        LocalPlayerRegistry.instance.player.transform.parent.gameObject.SetActive(false);
        camToggle.target = ToggleTargetCam.TargetCameraEnum.LEVELDONE;

        // Level stats are updated before any LevelStat reads them, so the labels show the finished
        // level's values.
        ArgonMain.instance.UpdateStatsAfterLevel();

        for (int i = 0; i < stats.Length; i++)
        {
            // Each stat object must carry a LevelStat component. Its labels are captured here,
            // before the stat is shown.
            stats[i].GetComponent<LevelStat>().SetStatLabels();
        }

        // Saving comes after SetStatLabels, so the save reflects each statistic after
        // SetStatLabels has called ConsumeAllResource on it.
        SaveLoad.instance.SaveCurrentGame();
       
        title.SetActive(false);
        upgrades.SetActive(false);
        instructions.SetActive(false);
       
        yield return new WaitForSeconds(2);

        title.SetActive(true);
        yield return new WaitForSeconds(1);

        // Each stat raises the pitch by 0.1 before its sound. The first stat plays at 1.3; with 4
        // stats the last plays at 1.6 and the closing sound at 1.7.
        float pitch = 1.2f;
        float pitchStep = 0.1f;

        for (int i = 0; i < stats.Length; i++)
        {
            yield return new WaitForSeconds(0.25f);
            pitch += pitchStep;
            sources.PlayOneShot(statPopupClip, statPopupVolume, pitch);
            stats[i].SetActive(true);
            
        }

        yield return new WaitForSeconds(1.5f);
        pitch += pitchStep;
        sources.PlayOneShot(statPopupClip, statPopupVolume, pitch);

        useable = true;

        instructions.SetActive(true);
                
    }
}
