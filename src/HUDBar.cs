/*
 * Serializable struct that sizes a UI bar by a value's share of a maximum. Init caches the
 * reciprocal of the maximum and the bar's original size, and must run before Update. Update sets
 * the width to value times that reciprocal times the original width, so 30 of 120 gives a
 * quarter-width bar.
 */
using UnityEngine;

[System.Serializable]
public struct HUDBar
{

    public GameObject bar;
    public float currentValue;

    private float invMaxVal;
    private RectTransform rectTransform;
    private Vector2 sizeOrig;
    private Vector2 size;

    public void Init(float val, float maxVal)
    {
        invMaxVal = 1f / maxVal;
        sizeOrig = new Vector2();
        size = new Vector2();
        rectTransform = bar.GetComponent<RectTransform>();
        sizeOrig = rectTransform.sizeDelta;
    }

    public void Update(float val)
    {

        float percentFull = (val * invMaxVal);
        size = sizeOrig;
        size.x = percentFull * sizeOrig.x;
        rectTransform.sizeDelta = size;
        currentValue = val;

    }

    public float GetPercentProgress()
    {
        return (currentValue * invMaxVal);
    }
}
