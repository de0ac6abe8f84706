using UnityEngine;

public class GemBackground : MonoBehaviour
{
    public GemUIButton[] gemButtons;
    RectTransform rect;
    Vector3 target;
    Vector3 velocity;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        target = new Vector3();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < gemButtons.Length; i++) {
            if (gemButtons[i].highlighted) {
                target = gemButtons[i].GetComponent<RectTransform>().anchoredPosition;
                break;
            }
        }
        // Eases toward the highlighted button over about 0.05 s. With nothing highlighted it stays
        // on the last target, or starts at the origin.
        rect.anchoredPosition = Vector3.SmoothDamp(rect.anchoredPosition, target, ref velocity, 0.05f);
    }
}
