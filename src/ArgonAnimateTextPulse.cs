/*
 * Pulses the label's font size by one point around its starting size on a sine wave driven by real
 * time, so pausing does not stop it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArgonAnimateTextPulse : MonoBehaviour 
{
    float speed = 17.0f;
    float mag = 1.0f;

    TextMeshProUGUI text;
    float origSize;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        origSize = text.fontSize;
    }

    void Update()
    {
        text.fontSize = Mathf.Sin(Time.realtimeSinceStartup * speed) * mag + origSize;
    }
}
