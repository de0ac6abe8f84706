/*
 * Engages a visible target: faces it horizontally, aims the spine at it, signals danger to the
 * music and makes dodge moves. It switches to Attack after a random 0.5 to 2 s, once movement has
 * halted. Losing the target for over 1 s sends movement to the last seen location and switches to
 * Patrol. Path orientation is off while in this state and is restored on exit, together with the
 * spine rotation.
 */
using UnityEngine;
using radium;

public class VileShamanAggro : State
{
    public VileShamanAI ai;
    private Vector3 lastTargetLocation;
    private float timeSinceDodge = 0;
    private float randomDodgeTime = 0;

    /// <summary>
    /// Not reset on entry; it is cleared whenever the target is seen.
    /// </summary>
    private float timeSinceTargetVisible = 0;
    private float timeInState = 0;
    private float timeTillAttack = 0;

    public VileShamanAggro()
    {
        label = StateLabel.Aggro;
    }

    override public void Initialize()
    {
        ai = (VileShamanAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        ai.voxelMovement.orientToPath = false;

        timeInState = 0f;
        timeTillAttack = Random.Range(0.5f, 2f);

        randomDodgeTime = Random.Range(0.5f, 3f);

        ai.animator.SetTrigger("attacking");
        ai.aiAudio.PlayAggroSound();
    }

    override public void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
        ai.spineAim.localRotation = Quaternion.identity;
    }

    override public void Update()
    {
        timeInState += Time.deltaTime;

        if (ai.current_target == null)
        {
            timeSinceTargetVisible += Time.deltaTime;
            if (timeSinceTargetVisible > 1.0f)
            {
                ai.voxelMovement.target = lastTargetLocation;

                parent.TransitionTo(StateLabel.Patrol);
                return;
            }
            return;
        }

        timeSinceTargetVisible = 0;

        // The attack also waits for movement to halt, so a dodge in progress delays it.
        if (timeInState > timeTillAttack && ai.voxelMovement.halted)
        {
            parent.TransitionTo(StateLabel.Attack);
            return;
        }

        MusicManager.instance.PlayerIsInDanger();

        lastTargetLocation = ai.current_target.target.targetTransform.position;
        Vector3 toTarget = lastTargetLocation - ai.transform.position;
        toTarget.Normalize();
        toTarget.y = 0;
        ai.voxelMovement.targetFacing = toTarget;

        ai.spineAim.LookAt(lastTargetLocation, Vector3.up);

        if (timeSinceDodge > randomDodgeTime && ai.voxelMovement.halted)
        {
            randomDodgeTime = Random.Range(0.5f, 2f);
            timeSinceDodge = 0f;

            // Dodges past the target along the flattened shaman-to-target direction. Shaman at (0,
            // 10, 0) and target at (10, 0, 0) give the direction (0.71, 0, 0) and the dodge point
            // (24.1, 5, 0).
            Vector3 rand_point = lastTargetLocation + toTarget * 20f;
            rand_point.y += 5.0f;

            ai.voxelMovement.target = rand_point;
        }

        timeSinceDodge += Time.deltaTime;
    }
}
