/*
 * Switches the object's Image between selectedColor and deselectedColor on select and deselect,
 * starting deselected from Awake.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ArgonParty.MainMenu
{
    public class ArgonToggleSelectableImageColor : MonoBehaviour
    {
        private Image imageComponent;
        public Color selectedColor = new Color(1.000f, 0.682f, 0.000f);
        public Color deselectedColor = Color.white;

        void Awake()
        {
            imageComponent = GetComponent<Image>();
            imageComponent.color = deselectedColor;
        }

        public void OnSelect()
        {
			// Returns quietly if Awake has not cached an Image, leaving the colour unchanged.
			if (imageComponent == null) { return; }
            imageComponent.color = selectedColor;
        }

        public void OnDeselect()
        {
            imageComponent.color = deselectedColor;
        }

    }
}
