/*
 * Runs a hell bat's behavior. Awake builds a state machine, and its first state, Idle, is entered
 * at once. Each frame the bat applies pending damage, refreshes the closest visible target and
 * ticks the current state. When hit points reach zero the machine is sent to Die, whose entry
 * broadcasts OnDie so this class shuts off movement, lights, vision, targeting and firing.
 */
using UnityEngine;

public class HellBatAI : MonoBehaviour 
{
	public Animator animator;
    public VoxelMovement voxelMovement;
    public Transform root;
    public Transform bodyAim;
    public AIVision vision;
    public AISpellLauncher spellLauncher;
    public GameObject headLight;
    public GameObject drool;
    public SkinnedMeshRenderer skinMesh;
    public GameObject deathEffect;
    public AIAudio aiAudio;
    public SmoothLookAt headLookAt;

    public StateMachine state_machine;
    [HideInInspector]
    public PotentialTarget currentTarget;
    Damageable damageable;

    void Awake() {
        damageable = GetComponent<Damageable>();

        state_machine = new StateMachine(this);
        state_machine.AddState(new HellBatIdle());
        state_machine.AddState(new HellBatPatrol());
        state_machine.AddState(new HellBatAttack());
        state_machine.AddState(new HellBatDie());
    }

    void Update() {

        if (damageable.hitPoints > 0) {
            TakeDamage();
            currentTarget = vision.GetClosestActiveTarget();
        }
        else {
            // TransitionTo does nothing when already in Die, so calling it on every frame after
            // death doesn't re-enter the state.
            state_machine.TransitionTo(StateLabel.Die);
        }

        state_machine.Update();
    }

    void TakeDamage() {
        if (damageable.TakeAllDamage() > 0) {
            animator.SetTrigger("trigger_hit");
        }
    }

    public void OnDie() {
        voxelMovement.moveToTarget = false;
        animator.SetTrigger("trigger_die");
        headLight.SetActive(false);
        drool.SetActive(false);
        vision.enabled = false;
        // Clearing targetActive makes code that checks it, such as TurretAI, pass over this bat.
        GetComponent<AITarget>().targetActive = false;
        spellLauncher.enabled = false;
        deathEffect.SetActive(true);
        skinMesh.updateWhenOffscreen = true;
        skinMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        ArgonMain.instance.enemiesKilled += 1;
    }

    public void TriggerProjectile() {
        aiAudio.PlayAttackSound();
    }
}
