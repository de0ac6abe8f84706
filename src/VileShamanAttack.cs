/*
 * Holds position for 2.5 s while facing and aiming at the target, then returns to Aggro; the timer
 * runs even without a target. On the first frame with a target it casts once per entry. The
 * terrain height under the target decides between a projectile spell and a ground block spell.
 */
using UnityEngine;
using radium;

public class VileShamanAttack : State
{
    public VileShamanAI ai;
    private float timeInState = 0f;
    private bool attacked = false;

    private TerrainManager terrain;

    public VileShamanAttack()
    {
        label = StateLabel.Attack;
        // The terrain is captured at construction, so TerrainManager.instance must exist when the
        // state is built.
        terrain = TerrainManager.instance;
    }

    override public void Initialize()
    {
        ai = (VileShamanAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        ai.voxelMovement.moveToTarget = false;
        timeInState = 0;
        attacked = false;
    }

    override public void ExitState()
    {
        ai.voxelMovement.moveToTarget = true;
    }

    override public void Update()
    {
        timeInState += Time.deltaTime;

        if (timeInState > 2.5f)
        {
            parent.TransitionTo(StateLabel.Aggro);
            return;
        }

        if (ai.current_target == null)
            return;

        MusicManager.instance.PlayerIsInDanger();

        Vector3 pos = ai.current_target.target.targetTransform.position;        

        Vector3 toTarget = pos - ai.transform.position;
        toTarget.Normalize();
        toTarget.y = 0;
        ai.voxelMovement.targetFacing = toTarget;

        ai.spineAim.LookAt(pos, Vector3.up);

        if (attacked == false)
        {
            attacked = true;
            
            float groundHeight = terrain.GetGroundHeight(pos);

            // Spell when the player is high above the terrain 
            if (groundHeight < 7.5f || Mathf.Abs(pos.y - groundHeight) > 3f)
            {                
                ai.spellLauncher.targetObj = ai.current_target.target.targetTransform;
                ai.spellLauncher.targetPos = pos;
                ai.spellLauncher.FireOneShot();
            }
            // Otherwise attack on the ground
            else
            {                    
                ai.blockSpell.Fire(pos);

                ai.animator.SetTrigger("attack");                
                ai.aiAudio.PlayAttackSound();
            }
        }
    }
}
