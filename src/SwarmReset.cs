/*
 * Lasts one frame: entering teleports the swarm home and reinitialises the flock, and the next
 * Update returns to Idle.
 */
using UnityEngine;

public class SwarmReset : State
{
    private SwarmAI ai;

    public SwarmReset()
    {
        label = StateLabel.Reset;
    }

    override public void Initialize()
    {
        ai = (SwarmAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        ai.ResetWasps();
        Debug.Log("SwarmReset: Reset Swarm");
    }

    override public void Update()
    {
        parent.TransitionTo(StateLabel.Idle);
    }
}
