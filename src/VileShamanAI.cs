/*
 * Drives the shaman through a five-state machine (idle, patrol, aggro, attack, die) that Awake
 * builds with this component as owner. Each frame, while hit points remain, it applies pending
 * damage and picks the closest visible target; otherwise it forces the Die state. It then advances
 * the machine. OnDie shuts off the light, movement, vision, targeting and animation, shows the
 * death effect, plays a death sound and adds to the kill count.
 */
using radium;
using UnityEngine;
using UnityEngine.Rendering;
public class VileShamanAI : MonoBehaviour
{
	public Animator animator;

	public VoxelMovement voxelMovement;

	public AIVision vision;

	public GameObject headLight;

	public Transform spineAim;

	public SkinnedMeshRenderer skinMesh;

	public GameObject deathEffect;

	public BlockAOE blockSpell;

	public AISpellLauncher spellLauncher;

	public AIAudio aiAudio;

	public StateMachine stateMachine;

	[HideInInspector]
	public PotentialTarget current_target;

	private Damageable damageable;

	private void Awake()
	{
		damageable = GetComponent<Damageable>();
		stateMachine = new StateMachine(this);
		stateMachine.AddState(new VileShamanIdle());
		stateMachine.AddState(new VileShamanPatrol());
		stateMachine.AddState(new VileShamanAggro());
		stateMachine.AddState(new VileShamanAttack());
		stateMachine.AddState(new VileShamanDie());
	}

	private void Update()
	{
		if (damageable.hitPoints > 0f)
		{
			TakeDamage();
			current_target = vision.GetClosestActiveTarget();
		}
		else
		{
			stateMachine.TransitionTo(StateLabel.Die);
		}
		stateMachine.Update();
	}

	private void TakeDamage()
	{
		// A positive return means damage landed this frame, which plays the hit reaction.
		if (damageable.TakeAllDamage() > 0f)
		{
			animator.SetTrigger("trigger_hit");
		}
	}

	public void OnDie()
	{
		headLight.SetActive(value: false);
		voxelMovement.enabled = false;
		vision.enabled = false;
		GetComponent<AITarget>().targetActive = false;
		deathEffect.SetActive(value: true);
		animator.enabled = false;
		skinMesh.updateWhenOffscreen = true;
		skinMesh.shadowCastingMode = ShadowCastingMode.Off;
		aiAudio.PlayDeathSound();
		ArgonMain.instance.enemiesKilled++;
	}
}
