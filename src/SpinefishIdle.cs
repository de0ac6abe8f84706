/*
 * Idles at a slow swim for a random 0.5 to 2 s, then sends movement to a random point within 25
 * units in any direction, including up or down, and switches to Patrol. A target seen at any point
 * switches to Aggro first.
 */
using UnityEngine;
using radium;


public class SpinefishIdle : State
{
    public SpinefishAI ai;
    private float timeInState = 0f;

    private float randIdleTime = 2f;
    public SpinefishIdle()
    {
        label = StateLabel.Idle;
    }

    override public void Initialize()
    {        
        ai = (SpinefishAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0f;
        randIdleTime = Random.Range(0.5f, 2f);

        ai.animator.SetTrigger("idle");
        ai.targetSwimSpeed = 0.2f;
        ai.voxelMovement.movementSpeed = 5f;        
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        if (ai.currentTarget != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
            return;
        }
        if (timeInState > randIdleTime)
        {           
            Vector3 point = Random.insideUnitSphere * 25;
            ai.voxelMovement.target = ai.gameObject.transform.position + point;
            parent.TransitionTo(StateLabel.Patrol);
            return;

        }
    }
}
