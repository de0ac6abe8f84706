/*
 * Attack state: turns the clouds and ambient loop on, chases the target's position every frame,
 * and falls back to Patrol when the target is lost; the clouds stay on until Patrol or Idle turns
 * them off.
 */
using UnityEngine;

public class NoxiousWispAttack : State {
    public NoxiousWispAI ai;

    public NoxiousWispAttack () : base()
    {
        label = StateLabel.Attack;
    }

    public override void Initialize()
    {
        ai = (NoxiousWispAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        ai.CloudsOn();
        ai.loopFader.play = true;
    }

    public override void ExitState()
    {
        ai.loopFader.play = false;
    }

    public override void Update()
    {
        if (ai.currentTarget == null) {
            parent.TransitionTo(StateLabel.Patrol);
        }
        else {
            ai.voxelMovement.target = ai.currentTarget.target.targetTransform.position;
            MusicManager.instance.PlayerIsInDanger();
        }
    }
}
