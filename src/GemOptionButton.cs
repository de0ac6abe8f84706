/*
 * Turns a click on one of the option entries under a gem button into a gem crafting call. It uses
 * the gem type, option and instruction text that GemUIButton writes into it before showing the
 * options panel. Cancel pops the selection stack and hides this entry's parent again.
 */
using radium;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GemOptionButton : MonoBehaviour
{
    [HeaderAttribute("Set from script...")]
    public Collectables gemType;
    public string instructions;
    public GemOption option;

    public void Cancel()
    {
        GetComponent<ArgonSelectable>().manager.PopSelectionStack();
        gameObject.transform.parent.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        GetComponent<TextMeshProUGUI>().text = instructions;
    }

    public void OnClick()
    {
        if(option == GemOption.CRUSH)
        {
            GemCrafting.instance.Crush(gemType);
        }
        else if(option == GemOption.MERGE)
        {
            GemCrafting.instance.MergeShards(gemType);
        }
        else if(option == GemOption.IMBUE)
        {
            GemCrafting.instance.ImbueGem(gemType);
        }
        else if(option == GemOption.APPLY)
        {
            GemCrafting.instance.ShowGemAssignment();
        }
    }
}
