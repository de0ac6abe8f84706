using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A left/right stepper over a list of values. While its selectable is selected, left and right
/// move one value and raise valueChanged; setting the value from code raises nothing.
/// </summary>
public class ArgonScrollBar : MonoBehaviour {

    public string[] values;
    public TextMeshProUGUI valueText;
    public Image fill;
    public UnityEvent valueChanged;

    private int currentIndex;
    private ArgonSelectable selectable;
    private InputControl input;

    void Awake() {
        selectable = GetComponent<ArgonSelectable>();
        ShowValue();
    }

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        if (selectable != null && selectable.isSelected && input.horizontalAxisPress && values.Length > 0) {
            int index = Mathf.Clamp(currentIndex + (input.combinedHorizontalAxis < 0f ? -1 : 1), 0, values.Length - 1);
            if (index != currentIndex) {
                SetSliderValue(index);
                valueChanged.Invoke();
            }
        }
    }

    /// <summary>
    /// Values "0" to "100", so an index is its own value.
    /// </summary>
    public void SetRangeZeroToHundred() {
        values = new string[101];
        for (int i = 0; i <= 100; i++) {
            values[i] = i.ToString();
        }
        ShowValue();
    }

    public void SetSliderValue(int index) {
        currentIndex = Mathf.Clamp(index, 0, Mathf.Max(values.Length - 1, 0));
        ShowValue();
    }

    public int GetCurrentIndex() {
        return currentIndex;
    }

    public string GetCurrentValue() {
        return values.Length > 0 ? values[currentIndex] : string.Empty;
    }

    private void ShowValue() {
        if (valueText != null) {
            valueText.text = GetCurrentValue();
        }
        if (fill != null) {
            fill.fillAmount = values.Length > 1 ? (float)currentIndex / (values.Length - 1) : 1f;
        }
    }
}
