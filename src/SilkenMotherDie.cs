/*
 * Die state for the mother. It broadcasts OnDie through the mother's parent, without requiring a
 * handler, then destroys the parent once more than 10 s have passed.
 */
using UnityEngine;

public class SilkenMotherDie : State {

	public SilkenMotherAI ai;

	private float time;

	/* Initialization */

	public SilkenMotherDie() {
		this.label = StateLabel.Die;
	}

	public override void Initialize() {
		this.ai = (SilkenMotherAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		ai.transform.parent.BroadcastMessage("OnDie", SendMessageOptions.DontRequireReceiver);
		time = 0;
	}

	public override void Update() {
		time += Time.deltaTime;

		if(time > 10) {
			GameObject.Destroy(ai.transform.parent.gameObject);
		}

	}

} // End of class: SilkenMotherDie
