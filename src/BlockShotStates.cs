using UnityEngine;

public class BlockShotHold : State {
	private BlockShotSpell s;
	private float timeInState = 0f;

	public BlockShotHold() {
		label = StateLabel.Hold;
	}

	public override void Initialize() {
		s = (BlockShotSpell)parent.monoBehavior;
	}

	public override void EnterState() {
		timeInState = 0f;
		// Auto-aim is on only while a block is held and is switched off on exit.
		s.spell.autoAim = true;
		// loop sound (has variable pitch)
		s.loopSource.play = true;
	}

	public override void ExitState() {
		s.spell.autoAim = false;
		s.loopSource.play = false;

	}

	public override void Update() {
		timeInState += Time.deltaTime;
		s.UpdateBlock();

		// if fire released, transition to fire action
		if (!s.input.fireHold || timeInState > 8f) {
			s.FireBlock();
			parent.TransitionTo(StateLabel.Idle);
			return;
		}
		
	}


}

public class BlockShotReturn : State {
	private BlockShotSpell s;
	public BlockShotReturn() {
		label = StateLabel.Return;
	}

	public override void Initialize() {
		s = (BlockShotSpell)parent.monoBehavior;

	}

	public override void EnterState() {
		s.loopSource.play = false;
	}

	public override void ExitState() {
	}

	public override void Update() {
		s.UpdateBlock();

		// restore block on counter release
		if (!s.input.fireHold) {
			if (s.grabbingBlock) {
				s.DropBlock();
			}
			parent.TransitionTo(StateLabel.Idle);
			return;
		}

		// get the distance to the hold point
		float diffDist = (s.block.transform.position - s.holdPoint.position).magnitude;
		// The return hands over to Hold once the block is within 0.01 units of the hold point.
		if (diffDist <= 0.01) {
			parent.TransitionTo(StateLabel.Hold);
			return;
		}
	}


}
