/*
 * Drives one bolt. While alive, it springs toward pathTransform and sends voxelMovement toward its
 * home slot or, once attacking, toward its target, exploding on arrival. BoltAI starts attacks
 * through Attack and owns the slot. The death coroutine deals area damage and frees that slot, and
 * after 5 seconds it returns the parent object to the pool, where ResetPoolState and Fire ready it
 * for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoltProjectile : MonoBehaviour, IProjectile {

	[HideInInspector]
	public bool canAttack;
	[HideInInspector]
	public bool attacking;
	private bool dead;
	[Header("Connected Components")]
	public GameObject deathEffect;

	public AIVision vision;
	public AITarget thisTarget;
	[HideInInspector]
	public PotentialTarget currentTarget;
	[HideInInspector]
	public BoltAI boltAI;
	public GameObject block;

	[Header("Attack Path")]
	public VoxelMovement voxelMovement;
	public Transform pathTransform;
	[HideInInspector]
	public Transform homeTransform;

	private Vector3 goal;
	private Vector3 velocity;
	private Vector3 force;
	private Damage damage;

	private float MAX_SPRING_LEN = 3.0f;
	private float springSpeed = 2.0f;
	private float damping = 0.8f;

	[Header("Audio")]
	public AudioClip hitClip;
	public AudioClip[] randClips;
	private float timeTillRandClip;
	private AudioSource source;
	private float hitVol = 1.0f;

	public AudioClip attackLoopClip;
	private AudioLoopFader attackLoopSource;
	public AudioClip idleLoopClip;
	private AudioLoopFader idleLoopSource;

	void Awake() {
		source = SoundUtils.AddAudioSource(gameObject, true);
		attackLoopSource = SoundUtils.AddLoopFader(gameObject, attackLoopClip, true, 0.5f, 0.25f);
		attackLoopSource.loopingSource.maxDistance = 70f;
		attackLoopSource.loopingSource.volume = 0.8f;
		idleLoopSource = SoundUtils.AddLoopFader(gameObject, idleLoopClip, true, 0.5f, 0.25f);
		idleLoopSource.loopingSource.maxDistance = 15f;
		idleLoopSource.loopingSource.volume = 0.1f;

		// Dead replaces this amount with boltAI.damageAmount before damage is dealt; the type
		// stays ENERGY.
		damage.amount = 40;
		damage.type = DamageType.ENERGY;
	}

	void Update () {

		if(!dead) {
			if(attacking) {
				UpdateAttacking();
			}
			else {
				UpdateIdle();
			}
			UpdateAlive();
		}
	}

	public void UpdateAlive() {
		goal = pathTransform.position;
		// The spring pull is clamped to 3 units, scaled by 2, and added each frame before 0.8
		// damping. For example, a goal 10 units away gives a force of 6, so velocity from rest
		// becomes 6 and then 4.8 after damping.
		force = Vector3.ClampMagnitude(goal - transform.position, MAX_SPRING_LEN) * springSpeed;
		velocity += force;
		velocity *= damping;
		transform.position += velocity * Time.deltaTime;

		float scale = block.transform.localScale.x;
		// Grows the block toward scale 3 at 5 units per second; from the pooled scale of 1, that
		// takes 0.4 seconds.
		scale = Mathf.MoveTowards(scale, 3f, Time.deltaTime * 5f);
		block.transform.localScale = new Vector3(scale, scale, scale);

		timeTillRandClip -= Time.deltaTime;
		if(timeTillRandClip <= 0) {
			source.pitch = Random.Range(0.4f, 3.0f);
			source.PlayOneShot(randClips[Random.Range(0, randClips.Length)], Random.Range(0.2f, 0.6f));
			timeTillRandClip = Random.Range(4f, 10f);
		}

		Vector3 dist = homeTransform.position - transform.position;
		// Drifting more than 45 units from the home slot also kills the bolt.
		if(dist.magnitude > 45) {
			OnDie();
		}
	}

	public void UpdateIdle() {
		voxelMovement.target = homeTransform.position;
		currentTarget = vision.GetClosestActiveTarget();
	}

	public void UpdateAttacking() {
		// A lost or deactivated target ends the attack and returns the bolt to idle.
		if(currentTarget == null || !currentTarget.target.targetActive) {
			CancelAttack();
			return;
		}

		voxelMovement.target = currentTarget.target.targetTransform.position;
		float distance = (voxelMovement.target - transform.position).magnitude;
		// Within 2 units of the target, the bolt detonates.
		if(distance < 2f)
			OnDie();
	}

	public void OnDie() {
		StartCoroutine(Dead());
	}

	IEnumerator Dead() {
		// This guard makes repeated OnDie calls harmless once the bolt is dead.
		if(dead)
			yield break;
		boltAI.RemoveBolt(this);
		dead = true;
		gameObject.BroadcastMessage("TurnOff");

		thisTarget.targetActive = false;
		source.PlayOneShot(hitClip, hitVol);
		deathEffect.SetActive(true);
		block.SetActive(false);
		attackLoopSource.play = false;

		damage.amount = boltAI.damageAmount;
		// Damages enemies within 8 units of the point of death.
		DamageManager.instance.DamageEnemies(transform.position, damage, 8f, false);

		yield return new WaitForSeconds(5f);

		ObjectPool.instance.AddObjectToPool(PooledType.BOLT, transform.parent.gameObject);
	}

	public void ResetPoolState() {
		deathEffect.SetActive(false);
		block.SetActive(true);
		block.transform.localScale = Vector3.one;
		thisTarget.targetActive = true;
		attacking = false;
		canAttack = false;
		dead = false;
	}

	public void Fire(Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory) {
		transform.position = origin;
		// Starts with a small 0.1 push toward the target. pathTransform is placed at origin so the
		// spring begins with no pull.
		velocity = (targetPos - origin).normalized * 0.1f;
		pathTransform.position = origin;
		idleLoopSource.play = true;
		gameObject.BroadcastMessage("TurnOn");
	}

	public void CancelAttack() {
		attackLoopSource.play = false;
		idleLoopSource.play = true;
		attacking = false;
	}

	public void Attack() {
		attackLoopSource.play = true;
		idleLoopSource.play = false;
		attacking = true;
	}
}
