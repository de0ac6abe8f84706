/*
 * Chase-and-breathe state for a ghast. While a target is visible, the ghast faces it horizontally,
 * picks a new destination when the target is more than 10 units from the last one, and switches
 * its breath attack on or off when crossing a 10-unit range. After more than a second without a
 * target, it heads to the last seen position, clamped outside the shield, and moves to Patrol.
 * ExitState restores path orientation and starts turning the breath off.
 */
using UnityEngine;

public class GhastAggro : State {

    public GhastAI ai;

    private Vector3 lastTargetLocation;
    private Vector3 lastDestination;

    private float timeSinceTargetVisible = 0f;

    private bool attacking;

    public GhastAggro()
    {
        label = StateLabel.Aggro;
    }

    public override void Initialize()
    {
        ai = (GhastAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        ai.voxelMovement.orientToPath = false;
        // Seeding with the ghast's own position means a target more than 10 units away gets a
        // destination on the first frame it is seen.
        lastDestination = ai.transform.position;
        ai.aiAudio.PlayAggroSound();
        ai.aiAudio.PlayAmbientLoop();
        attacking = false;
    }

    public override void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
        ai.spineLookAt.lookAt = false;
        ai.StartCoroutine(ai.TurnBreathOff());
        ai.aiAudio.StopAmbientLoop();
    }

    public override void Update()
    {
        if(ai.currentTarget == null)
        {
            // This timer is not reset in EnterState; it is zeroed only on frames with a target.
            timeSinceTargetVisible += Time.deltaTime;
            if (timeSinceTargetVisible > 1f)
            {
                ai.voxelMovement.target = ShieldManager.instance.ClampOutsideShield(lastTargetLocation);
                parent.TransitionTo(StateLabel.Patrol);
            }
        }
        else
        {
            timeSinceTargetVisible = 0f;
            lastTargetLocation = ai.currentTarget.target.targetTransform.position;

            Vector3 delta = lastTargetLocation - ai.transform.position;
            Vector3 dir = delta.normalized;
            // y is zeroed after normalizing, so the vector is shorter than one when there is a
            // height difference, and the offset below shrinks with it.
            dir.y = 0;
            ai.voxelMovement.targetFacing = dir;

            ai.spineLookAt.target = ai.currentTarget.target.targetTransform;

            float moveDist = (lastDestination - lastTargetLocation).magnitude;
            if (moveDist > 10f)
            {
                // With the target at (0,0,0) and the ghast at (10,0,0), dir is (-1,0,0), so the
                // destination is (3,3,0): 3 units toward the ghast's side and 3 up.
                Vector3 pos = lastTargetLocation + dir * -3f;
                pos.y += 3f;
                ai.voxelMovement.target = ShieldManager.instance.ClampOutsideShield(pos);
                lastDestination = ai.voxelMovement.target;
            }

            float targetDist = delta.magnitude;
            bool attackRange = targetDist < 10f;
            // Both branches act only when the range state changes, so triggers, audio and breath
            // toggles fire once per crossing.
            if(attacking == true && attackRange == false)
            {
                attacking = false;
                ai.spineLookAt.lookAt = false;
                ai.animator.SetTrigger("idle");
                ai.StartCoroutine(ai.TurnBreathOff());
            }else if(attacking == false && attackRange == true)
            {
                attacking = true;
                ai.spineLookAt.lookAt = true;
                ai.animator.SetTrigger("attack");
                ai.aiAudio.PlayAggroSound();
                ai.TurnBreathOn();
            }
            if (attacking == true)
            {
                Vector3 breathTarget = lastTargetLocation;
                // The breath is aimed 1.5 units below the target's transform.
                breathTarget.y -= 1.5f;
                ai.breathAttackTarget.transform.position = breathTarget;
            }
        }
    }
}
