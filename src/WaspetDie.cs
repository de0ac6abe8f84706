/*
 * Broadcasts OnDie through the waspet's parent hierarchy on entry, then destroys that parent
 * object once more than five seconds have passed.
 */
using UnityEngine;
using radium;

public class WaspetDie : State {

	public WaspetAI ai;
	float time;

    public WaspetDie () { label = StateLabel.Die; }

    public override void Initialize () {
        ai = (WaspetAI)parent.monoBehavior;
    }

    public override void EnterState () {
        ai.transform.parent.BroadcastMessage("OnDie");
        time = 0f;
    }

    public override void Update () {

        time += Time.deltaTime;
        if (time > 5f) {
            Object.Destroy(ai.transform.parent.gameObject);
        }

    }

}
