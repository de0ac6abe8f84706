using UnityEngine;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// Press-to-interact. While the local player is within reach and looks at this object, the
/// interactable panel shows the message and keys, and the use or collect press invokes the
/// matching event (bound in the inspector, e.g. CollectableItem.CollectItem or Ship.FillFurnace).
/// An auto-interact item fires on proximity alone. Of several items in reach, the one looked at
/// most directly takes the press.
/// </summary>
public class InteractableItem : MonoBehaviour {

	/// <summary>
	/// Cos 0.8, about 37 degrees, the same facing test the ship entry uses.
	/// </summary>
	private const float MIN_LOOK_DOT = 0.8f;

	private static InteractableItem focused;

	[Header("Interaction")]
	public InteractionType interactionType = InteractionType.USE;
	public string popUpMessage = "Use";
	public float interactDistance = 5f;
	public bool autoInteract;
	/// <summary>
	/// Latches after one interaction until ResetPoolState; auto-interact items always latch.
	/// </summary>
	public bool fireOnce;

	[Header("Events")]
	public UnityEvent useEvent;
	public UnityEvent collectEvent;

	[HideInInspector]
	public bool triggered;

	private float lookDot;

	void Update () {
		ArgonMain main = ArgonMain.instance;
		FPSPlayer player = LocalPlayerRegistry.instance == null ? null : LocalPlayerRegistry.instance.player;
		if (main == null || player == null || triggered || main.playerBusy || main.loading || main.hiding) {
			Unfocus();
			return;
		}

		if (autoInteract) {
			if ((player.transform.position - transform.position).sqrMagnitude <= interactDistance * interactDistance)
				Interact(interactionType != InteractionType.USE);
			return;
		}

		Transform cam = Camera.main.transform;
		Vector3 toItem = transform.position - cam.position;
		lookDot = Vector3.Dot(cam.forward, toItem.normalized);
		if (toItem.sqrMagnitude > interactDistance * interactDistance || lookDot < MIN_LOOK_DOT) {
			Unfocus();
			return;
		}
		// Another item in reach that is looked at more directly keeps the panel.
		if (focused != null && focused != this && focused.lookDot >= lookDot) return;
		if (focused != this) Focus(main);

		InputControl input = InputControl.instance;
		if (input.usePress && interactionType != InteractionType.COLLECT) Interact(false);
		else if (input.collectPress && interactionType != InteractionType.USE) Interact(true);
	}

	void OnDisable () {
		Unfocus();
	}

	private void Focus (ArgonMain main) {
		focused = this;
		InputControl input = InputControl.instance;
		string keys = "";
		if (interactionType != InteractionType.COLLECT) keys += "\nUse: " + input.GetKeyNamesSeparated("Use");
		if (interactionType != InteractionType.USE) keys += "\nCollect: " + input.GetKeyNamesSeparated("Collect");
		main.interactablePanel.SetActive(true);
		TextMeshProUGUI label = main.interactablePanel.GetComponentInChildren<TextMeshProUGUI>(true);
		if (label != null) label.text = popUpMessage + keys;
	}

	private void Unfocus () {
		if (focused != this) return;
		focused = null;
		if (ArgonMain.instance != null) ArgonMain.instance.interactablePanel.SetActive(false);
	}

	private void Interact (bool collect) {
		if (autoInteract || fireOnce) triggered = true;
		Unfocus();
		if (collect) collectEvent.Invoke();
		else useEvent.Invoke();
	}

	/// <summary>
	/// Clears the latch; ObjectPool broadcasts this when a pooled pickup is reused.
	/// </summary>
	public void ResetPoolState () {
		triggered = false;
	}
}
