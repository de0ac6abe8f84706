/*
 * Patrol state: the bat flies toward the point set before entry, switches to Attack when a target
 * appears, and returns to Idle once movement reports halted.
 */
using UnityEngine;

public class HellBatPatrol :State {
    public HellBatAI ai;
    float timeInState;

    public HellBatPatrol () : base()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {
        ai = (HellBatAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0;
        ai.spellLauncher.firing = false;
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        if (ai.currentTarget != null) {
            parent.TransitionTo(StateLabel.Attack);
        }
        else if (timeInState > 2 && ai.voxelMovement.halted) {
            parent.TransitionTo(StateLabel.Idle);
        }
        else{
            return;
        }
    }
}
