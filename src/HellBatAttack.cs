/*
 * Attack state for the hell bat. It turns the body toward the aim point and fires only when the
 * launcher faces within 75 degrees of it. Every few seconds it sends the bat swooping to a random
 * point above the target. After one second without a target it flies to the last known spot and
 * returns to Patrol.
 */
using UnityEngine;

public class HellBatAttack : State {
    public HellBatAI ai;

    float randomeSwoopTime;
    float timeSinceSwooped;
    float timeSinceAttack;

    Vector3 lastTargetLocation;


    public HellBatAttack () : base()
    {
        label = StateLabel.Attack;
    }

    public override void Initialize()
    {
        ai = (HellBatAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        randomeSwoopTime = Random.Range (0.5f, 3f);
        timeSinceAttack = 0;
        ai.spellLauncher.firing = false;
        // Idle and Patrol enter this state only with a non-null target, which this line relies on.
        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        ai.voxelMovement.orientToPath = false;
        ai.aiAudio.PlayAggroSound();
        ai.headLookAt.lookAt = true;
    }

    public override void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
        ai.bodyAim.rotation = Quaternion.identity;
        ai.headLookAt.lookAt = false;
    }

    public override void Update()
    {
        if (ai.currentTarget == null) {
            ai.spellLauncher.firing = false;
            timeSinceAttack += Time.deltaTime;

            if (timeSinceAttack > 1) {
                ai.voxelMovement.target = lastTargetLocation;
                parent.TransitionTo(StateLabel.Patrol);
            }
            return;   
        }

        // targetPos still holds last frame's aim point here; it is refreshed further down.
        Vector3 towards = ai.spellLauncher.targetPos - ai.spellLauncher.origin.transform.position;
        towards.Normalize();
        towards.y = 0;
        ai.voxelMovement.targetFacing = towards;

        float angleToTarget = Vector3.Angle (ai.spellLauncher.origin.transform.forward, towards);

        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        // Aims one unit below the target's transform, e.g. a target at y 5 is fired at y 4.
        lastTargetLocation.y -= 1;

        ai.spellLauncher.targetObj = ai.currentTarget.target.targetTransform;
        ai.spellLauncher.targetPos = lastTargetLocation;
        ai.spellLauncher.firing = angleToTarget < 75;

        // Reset on every frame the target is seen, so the counter above measures time since it was
        // lost.
        timeSinceAttack = 0;

        if (timeSinceSwooped > randomeSwoopTime) {
            randomeSwoopTime = Random.Range(2f, 5f);
            timeSinceSwooped = 0;

            // insideUnitSphere scaled by 20 to 30 gives an offset anywhere up to 30 units out; its
            // height is then replaced by 2 to 10, so the swoop point always sits above the aim
            // point.
            Vector3 swoopTarget = Random.insideUnitSphere * Random.Range(20f, 30f);
            swoopTarget.y = Random.Range(2f,10f);

            ai.voxelMovement.target = lastTargetLocation + swoopTarget;
        }
        timeSinceSwooped += Time.deltaTime;

        ai.headLookAt.target = ai.currentTarget.target.transform;

        MusicManager.instance.PlayerIsInDanger();
    }
}
