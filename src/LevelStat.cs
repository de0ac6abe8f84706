/*
 * Formats one level statistic and its running total for the level-complete screen. SetStatLabels
 * computes the strings, and Start writes them to the labels, so SetStatLabels must run before this
 * object's Start.
 */
using UnityEngine;
using TMPro;
using System;

public class LevelStat : MonoBehaviour
{
    public Collectables statistic;
    public Collectables totalStatistic;
    public TextMeshProUGUI label;
    public TextMeshProUGUI amount;
    string levelAmount;
    string totalAmount;
    string labelText;

    // Use this for initialization
    void Start()
    {
        // The amount reads as "level / total", for example "12 / 340".
        amount.text = levelAmount + " / " + totalAmount;
        label.text = labelText + " :";
    }

    public void SetStatLabels()
    {
        PlayerInventory inventory = LocalPlayerRegistry.instance.inventory;
        labelText = inventory.GetResource(statistic).label;
        levelAmount = inventory.GetResourceAmount(statistic).ToString();
        totalAmount = inventory.GetResourceAmount(totalStatistic).ToString();

        // Time statistics are shown as clock text. For example, 3725 seconds becomes
        // "01h:02m:05s".
        if (statistic == Collectables.SECONDS_IN_LEVEL)
        {
            float level = inventory.GetResourceAmount(statistic);
            TimeSpan levelSpan = TimeSpan.FromSeconds(level);
            levelAmount = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", levelSpan.Hours, levelSpan.Minutes, levelSpan.Seconds);

            float total = inventory.GetResourceAmount(totalStatistic);
            TimeSpan totalSpan = TimeSpan.FromSeconds(total);
            totalAmount = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", totalSpan.Hours, totalSpan.Minutes, totalSpan.Seconds);
        }

        // This runs after the level amount has been turned into text, so the label keeps the value
        // that ConsumeAllResource then removes. totalStatistic is left untouched.
        inventory.ConsumeAllResource(statistic);
    }
}
