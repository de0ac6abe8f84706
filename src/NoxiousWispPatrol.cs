/*
 * Patrol state: clouds go off on entry; a target switches to Attack, and after at least two
 * seconds with movement halted the wisp returns to Idle.
 */
using UnityEngine;

public class NoxiousWispPatrol :State {
    public NoxiousWispAI ai;
    float timeInState;

    public NoxiousWispPatrol () : base()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {
        ai = (NoxiousWispAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0;
        ai.CloudsOff();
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
