using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list of rows made from a row prefab, in the order they are added. Up/down and the
/// mouse wheel move the selection while canScroll is set, a left click selects the row under the
/// pointer, and the content scrolls so the selected row stays among the visible ones.
/// </summary>
public class ArgonScrollList : MonoBehaviour {

    [Header("Rows")]
    public GameObject itemPrefab;
    public RectTransform content;
    public float itemHeight = 60f;
    public int visibleItems = 5;

    [Header("Scrolling")]
    public bool canScroll = true;
    public float scrollSpeed = 10f;

    private List<ArgonScrollListItem> items = new List<ArgonScrollListItem>();
    private int selectedIndex = -1;
    private int firstVisible;
    private InputControl input;

    void Update() {
        if (input == null) {
            input = InputControl.instance;
        }
        if (canScroll && items.Count > 0) {
            if (input.verticalAxisPress) {
                // Rows run top to bottom, so up is the previous row.
                SetSelection(selectedIndex + (input.combinedVerticalAxis > 0f ? -1 : 1), true);
            }
            else if (input.mouseWheelUp || input.mouseWheelDown) {
                SetSelection(selectedIndex + (input.mouseWheelUp ? -1 : 1), true);
            }
            else if (input.mouseLeftButtonPress) {
                for (int i = 0; i < items.Count; i++) {
                    RectTransform rect = items[i].GetComponent<RectTransform>();
                    if (i != selectedIndex && RectTransformUtility.RectangleContainsScreenPoint(rect, input.mousePosition)) {
                        SetSelection(i, true);
                        break;
                    }
                }
            }
        }
        // Eases the content towards the first visible row.
        Vector3 target = new Vector3(content.localPosition.x, firstVisible * itemHeight, content.localPosition.z);
        content.localPosition = Vector3.Lerp(content.localPosition, target, Mathf.Clamp01(scrollSpeed * Time.unscaledDeltaTime));
    }

    public ArgonScrollListItem AddItem() {
        GameObject row = Instantiate(itemPrefab, content, false);
        row.SetActive(true);
        row.transform.localPosition = new Vector3(0f, -items.Count * itemHeight, 0f);
        ArgonScrollListItem item = row.GetComponent<ArgonScrollListItem>();
        items.Add(item);
        return item;
    }

    public void ClearItems() {
        foreach (ArgonScrollListItem item in items) {
            Destroy(item.gameObject);
        }
        items.Clear();
        selectedIndex = -1;
        firstVisible = 0;
    }

    public List<ArgonScrollListItem> GetItems() {
        return items;
    }

    /// <summary>
    /// -1 when the list is empty.
    /// </summary>
    public int GetSelectedIndex() {
        return selectedIndex;
    }

    public ArgonScrollListItem GetSelectedItem() {
        return selectedIndex >= 0 ? items[selectedIndex] : null;
    }

    /// <summary>
    /// The index is clamped to the rows there are; with scrollToSelection the list scrolls to
    /// show it.
    /// </summary>
    public void SetSelection(int index, bool scrollToSelection) {
        if (items.Count == 0) {
            selectedIndex = -1;
            return;
        }
        index = Mathf.Clamp(index, 0, items.Count - 1);
        if (selectedIndex >= 0 && selectedIndex < items.Count && selectedIndex != index) {
            items[selectedIndex].Deselect();
        }
        selectedIndex = index;
        items[index].Select();

        if (scrollToSelection) {
            if (index < firstVisible) {
                firstVisible = index;
            }
            else if (index >= firstVisible + visibleItems) {
                firstVisible = index - visibleItems + 1;
            }
        }
    }

    public void ScrollInstantly() {
        content.localPosition = new Vector3(content.localPosition.x, firstVisible * itemHeight, content.localPosition.z);
    }

    /// <summary>
    /// Clears every row's highlight; the selected index is kept.
    /// </summary>
    public void DeselectAll() {
        foreach (ArgonScrollListItem item in items) {
            item.Deselect();
        }
    }
}
