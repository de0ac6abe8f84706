/*
 * Highlights a TextMeshPro label between OnSelect and OnDeselect by pulsing its size and tinting
 * it, then eases both back over a quarter second after deselection. It can also show the text only
 * while selected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArgonAnimateSelectableText : MonoBehaviour
{
    public bool changeColorOnSelect = true;
    public Color origColor = Color.white;
    public Color color = new Color(1f, 0.682f, 0f);

    public bool pulseTextOnSelect = true;
    float sizeRestoreRate = 0.25f;
    float speed = 17.0f;
    float mag = 1.0f;

    public bool showHideTextOnSelect = false;

    TextMeshProUGUI text;
    bool highlighted;
    float origSize;
    float lastSize;
    float deselectTime;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        origSize = text.fontSize;
        lastSize = origSize;
        // 0.25 s becomes a rate of 4 per second, so deselectTime reaches 1 after 0.25 s of
        // unscaled time.
        sizeRestoreRate = 1.0f / sizeRestoreRate;
    }

    public void OnSelect()
    {
        highlighted = true;

        if (showHideTextOnSelect)
            text.enabled = true;
    }

    public void OnDeselect()
    {
        highlighted = false;
        deselectTime = 0;

        if (showHideTextOnSelect)
            text.enabled = false;
    }

    void Update()
    {
        if (highlighted)
        {
            if (pulseTextOnSelect)
            {
                text.fontSize = Mathf.Sin(Time.realtimeSinceStartup * speed) * mag + origSize;
                // lastSize keeps the last pulsed size so the restore starts from it without a
                // jump.
                lastSize = text.fontSize;
            }

            if (changeColorOnSelect)
                text.color = color;
        }
        else if (deselectTime < 1f)
        {
            // deselectTime also starts at 0, so the first 0.25 s after Awake fades from color to
            // origColor. Lerp clamps, so the last step lands exactly on the original values.
            deselectTime += Time.unscaledDeltaTime * sizeRestoreRate;

            if (pulseTextOnSelect)
            {
                text.fontSize = Mathf.Lerp(lastSize, origSize, deselectTime);
            }

            if (changeColorOnSelect)
                text.color = Color.Lerp(color, origColor, deselectTime);
        }
    }
}
