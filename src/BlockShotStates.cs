/*
 * These are two of the block shot's states, and each reads the owning BlockShotSpell through the
 * state machine's parent. Return pulls the grabbed block in and hands over to Hold once it
 * arrives. Hold keeps it there with auto aim on until it is fired.
 */
using UnityEngine;

public class BlockShotHold : State {
	private BlockShotSpell blockShot;
	private float timeInState = 0f;

	public BlockShotHold() {
		label = StateLabel.Hold;
	}

	public override void Initialize() {
		blockShot = (BlockShotSpell)parent.monoBehavior;
	}

	public override void EnterState() {
		timeInState = 0f;
		blockShot.spell.autoAim = true;
		// loop sound (has variable pitch)
		blockShot.loopSource.play = true;
	}

	public override void ExitState() {
		blockShot.spell.autoAim = false;
		blockShot.loopSource.play = false;

	}

	public override void Update() {
		timeInState += Time.deltaTime;
		blockShot.UpdateBlock();

		// if fire released, transition to fire action
		if (!blockShot.input.fireHold || timeInState > 8f) {
			blockShot.FireBlock();
			parent.TransitionTo(StateLabel.Idle);
			return;
		}
		
	}


}

public class BlockShotReturn : State {
	private BlockShotSpell blockShot;
	public BlockShotReturn() {
		label = StateLabel.Return;
	}

	public override void Initialize() {
		blockShot = (BlockShotSpell)parent.monoBehavior;

	}

	public override void EnterState() {
		blockShot.loopSource.play = false;
	}

	public override void ExitState() {
	}

	public override void Update() {
		blockShot.UpdateBlock();

		// restore block on counter release
		if (!blockShot.input.fireHold) {
			if (blockShot.grabbingBlock) {
				blockShot.DropBlock();
			}
			parent.TransitionTo(StateLabel.Idle);
			return;
		}

		// get the distance to the hold point
		float diffDist = (blockShot.block.transform.position - blockShot.holdPoint.position).magnitude;
		// The block counts as arrived within 0.01 units; because UpdateBlock waits 0.1 s before
		// moving it, a distant block cannot arrive sooner.
		if (diffDist <= 0.01) {
			parent.TransitionTo(StateLabel.Hold);
			return;
		}
	}


}
