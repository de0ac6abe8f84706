/*
 * Shows one saved total as its label and an amount such as "x12", read from SaveLoad under the
 * name of its item enum value each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndStat : MonoBehaviour
{
    public TextMeshProUGUI textLabel;
    public TextMeshProUGUI textAmount;
    public string label;
    public Collectables item;

    void Awake()
    {
        // With no SaveLoad yet, one is built with fresh game data so the display has something to
        // read.
        if (SaveLoad.instance == null)
        {
            GameObject load = new GameObject("save_load_manager");
            SaveLoad saveLoad = load.AddComponent<SaveLoad>();
            saveLoad.Init();
            saveLoad.CreateNewGameData();
        }
    }

    void OnEnable()
    {

        textLabel.text = label;
        textAmount.text = "x" + SaveLoad.instance.GetInt(item.ToString());
    
    }

}
