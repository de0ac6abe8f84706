/*
 * Die state for the boss. It triggers the death animation, broadcasts OnDie through the boss's
 * parent, starts DeathSequence and destroys the parent once more than 13 s have passed.
 */
using UnityEngine;

public class PrimeTormentDie : State {

	public PrimeTormentAI ai;

	private float time;

	/* Initialization */

	public PrimeTormentDie() {
		this.label = StateLabel.Die;
	}

	public override void Initialize() {
		this.ai = (PrimeTormentAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		ai.animator.SetTrigger("die");
	
		// Sent to the parent so every object under it receives OnDie, not only the boss.
		ai.transform.parent.BroadcastMessage("OnDie");

		ai.StartCoroutine(ai.DeathSequence());
		time = 0;
	}

	public override void Update() {
		time += Time.deltaTime;

		if(time > 13) {
			GameObject.Destroy(ai.transform.parent.gameObject);
		}

	}

} // End of class: PrimeTormentDie
