/*
 * Lists the save files found in the persistent data folder as items in a scroll list. From that
 * list the player can load the selected save, continue the save with the highest last_opened
 * value, or delete the selected save after a confirm panel. ReloadSaveGameList fills the files
 * list in the same order as the list items, so a selected list index is used directly as an index
 * into files. Launching a save hands its path to SaveLoad, fades the black canvas in, and then
 * loads the level select scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;



public class ArgonLoadGame : MonoBehaviour {

    public ArgonSelectionManager selectionManager;

    [HeaderAttribute("Confirm Delete")]
    public GameObject loadGameMenu;
    public GameObject confirmDeleteMenu;
    public ArgonSelectable loadDeleteButton;
    public ArgonSelectable noDeleteButton;


    [Header("The master canvas to fade to black.")]
    public CanvasGroup black;

    [Header("Save Game Item List")]
    public ArgonScrollList list;

    [HideInInspector]
    public List<FileInfo> files = new List<FileInfo>();

    void Start() {

        ToggleConfirmDelete(false);

        ReloadSaveGameList();
    }

    /// <summary>
    /// Only one of the two panels is active at a time. Selection starts on the no button when the
    /// confirm panel opens, and goes back to the delete button when the panel closes.
    /// </summary>
    public void ToggleConfirmDelete(bool confirm) {
        loadGameMenu.SetActive(!confirm);
        confirmDeleteMenu.SetActive(confirm);

        if (confirm) {
            selectionManager.SetCurrentSelection(noDeleteButton);
        } else {
            selectionManager.SetCurrentSelection(loadDeleteButton);
        }
    }

    public void LaunchLoadGame() {
        if(files.Count == 0)  {
            return;
        }

        int selectedIndex = list.GetSelectedIndex();
        LaunchSavedGame(selectedIndex);
    }

    public void ContinueLatestGame() {
        
        if (files.Count == 0) {
            return;
        }
        // The save with the largest last_opened value wins. The comparison is strict, so ties keep
        // the earlier file; for example, the values 5, 9, 9 pick index 1.
        int latestOpened = 0;
        int latestIndex = -1;

        // One SaveGame object is reused as the read target for each file in turn.
        SaveGame testSave = new SaveGame();

        for (int i = 0; i < files.Count; i++) {
            SaveLoad.instance.LoadFileIntoSaveGame(
                files[i].FullName,
                testSave
            );
            if(testSave.ints["last_opened"] > latestOpened) {
                latestIndex = i;
                latestOpened = testSave.ints["last_opened"];
            }
        }
        LaunchSavedGame(latestIndex);
    }

    private void LaunchSavedGame(int fileIndex) {
        string filePath = files[fileIndex].FullName;

        SaveLoad.instance.LoadSaveGame(
           filePath
        );

        // The string overload finds the FadeAndLaunch coroutine by its name.
        StartCoroutine("FadeAndLaunch");
    }

    private IEnumerator FadeAndLaunch() {
        black.gameObject.SetActive(true);
        float blendTime = 0.5f;
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            // With blendTime 0.5, alpha reaches 1 after half a second of scaled time. Lerp clamps
            // t, so alpha lands exactly on 1 and the check below fires; a 0.25 s hold then comes
            // before the scene loads.
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                0f, 1f,
                t
            );

            black.alpha = alpha;

            if (alpha >= 1f) {
                yield return new WaitForSeconds(0.25f);
                Application.LoadLevel("level_select");
                yield break;
            }
            yield return null;
        }
    }

    public void DeleteSelectedSaveGame() {
        if(files.Count == 0) {
            return;
        }
        int selectedIndex = list.GetSelectedIndex();

        if(files[selectedIndex] != null) {
            files[selectedIndex].Delete();
            ReloadSaveGameList();
        }
    }

    private string GetLocationString(SaveGame save) {
        int biomeIndex = save.ints["current_level_biome"];
        string biomePlace = Biome.Labels[biomeIndex];
        return biomePlace;
    }

    private string GetHoursPlayedString(SaveGame save) {
        // Example: 7530 seconds gives 2 h 5 m 30 s, which formats as "02h:05m". TotalHours is cast
        // to int, so the hours can go past 24; for example, 90000 s gives "25h:00m".
        float seconds = (float)save.ints["seconds_played_total"];
        TimeSpan ts = TimeSpan.FromSeconds(seconds);
        return string.Format(
            "{0:D2}h:{1:D2}m",
            (int)ts.TotalHours, ts.Minutes
        );
    }

    private string GetDateStartedString(SaveGame save) {
        return save.strings["start_date"];
    }

    public void ReloadSaveGameList() {
        list.ClearItems();
        files.Clear();

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] info = dir.GetFiles();

        // Files are sorted newest-created first, so list index 0, which is selected at the end of
        // this method, is the most recently created file.
        FileInfo[] sorted = info.OrderByDescending(
            delegate (FileInfo p) {
                return p.CreationTime;
            }
        ).ToArray();

        SaveGame tempSave = new SaveGame();

        foreach(FileInfo f in sorted) {

            // A file in the folder without the save extension is not a save, and is left alone.
            if(f.Extension != SaveLoad.SAVE_FILE_EXT) {
                continue;
            }

            // The file is added before its contents are read, and is taken out again below if the
            // read yields no int values.
            files.Add(f);
            
            
            SaveLoad.instance.LoadFileIntoSaveGame(
                f.FullName, tempSave
            );
            // A file that does not read as a save has no values, and is left out.
            if (tempSave.ints.Count == 0) {
                files.Remove(f);
                continue;
            }

            GameObject item = list.AddItem().gameObject;

            ArgonLoadItemUI ui = item.GetComponent<ArgonLoadItemUI>();

            ui.locationText.text = GetLocationString(tempSave);
            ui.hoursPlayedText.text = GetHoursPlayedString(tempSave);
            ui.dateStartedText.text = GetDateStartedString(tempSave);
            ui.loadGame = this;
        }
        // Selection is reset to the first item after every reload, including after a delete.
        list.SetSelection(0, true);
    }
}
