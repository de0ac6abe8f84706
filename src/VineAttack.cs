/*
 * Raises vines out of the terrain around a point, lets them thrash for a few seconds, and damages
 * a player who stands close to an attacking vine. AttackPosition, or the attack flag in Update,
 * starts LaunchAttack. LaunchAttack places one vine per sampled surface block and runs a
 * SingleVineAttack timeline for each. Two endless coroutines started in OnEnable watch the
 * player's distance and deal damage, reading the activeVines count and the player transform that
 * LaunchAttack sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using radium;
using UnityEngine;
public class VineAttack : MonoBehaviour
{
	public AttackVine[] vines;

	public bool attack;

	public AudioClip startClip;

	public AudioClip endClip;

	public AudioClip attackClip;

	[Header("Rand Swish Audio")]
	public AudioClip[] swishClips;

	private RandomAudioPlayer swishPlayer;

	private List<IntVec3> topBlocks;

	private List<IntVec3> blocks;

	private TerrainManager terrain;

	private bool playerNear;

	private float startVolume = 0.5f;

	private float attackVol = 0.5f;

	private Transform player;

	[HideInInspector]
	public int activeVines;

	private int attackingVines;

	private LayerMask playerMask;

	private Damage damage;

	private Vector3 attackOrigin;

	private void Start()
	{
		terrain = TerrainManager.instance;
		topBlocks = new List<IntVec3>();
		blocks = new List<IntVec3>();
		swishPlayer = new RandomAudioPlayer(base.gameObject, spatial: true, swishClips);
		swishPlayer.minDelay = 0.1f;
		swishPlayer.maxDelay = 0.4f;
		swishPlayer.minVol = 0.15f;
		swishPlayer.maxVol = 0.3f;
		for (int i = 0; i < vines.Length; i++)
		{
			vines[i].source = SoundUtils.AddAudioSource(vines[i].prefabRoot.gameObject, true);
		}
		// Bit mask holding only the Player layer, used by the damage sphere in Attack.
		playerMask = 1 << LayerMask.NameToLayer("Player");
		damage.amount = 20f;
		damage.type = DamageType.BLUDGEON;
	}

	private void OnEnable()
	{
		StartCoroutine(CheckPlayerNearby());
		StartCoroutine(DamagePlayer());
	}

	private void Update()
	{
		// A new automatic attack starts only after every vine from the previous one has gone back
		// down.
		if (attack && activeVines <= 0)
		{
			AttackPosition(base.transform.position);
			attack = false;
		}
		if (activeVines > 0)
		{
			swishPlayer.Update();
		}
	}

	public void AttackPosition(Vector3 position)
	{
		StartCoroutine(LaunchAttack(position));
	}

	private IEnumerator LaunchAttack(Vector3 position)
	{
		base.transform.position = position;
		attackOrigin = position;
		player = LocalPlayerRegistry.instance.player.transform;
		IntVec3 pos = terrain.WorldSpaceToWorldVoxel(attackOrigin);
		terrain.GetTopBlocks(pos, 6, ref topBlocks);
		blocks.Clear();
		for (int i = 0; i < topBlocks.Count; i++)
		{
			// Keeps every tenth block to spread the vines out: 35 top blocks give indices 0, 10,
			// 20 and 30, so at most four vines rise.
			if (i % 10 == 0)
			{
				blocks.Add(topBlocks[i]);
			}
		}
		Vector3 offset = new Vector3(0f, terrain.voxelSize * 0.5f, 0f);
		Vector3 randRotation = default(Vector3);
		for (int j = 0; j < vines.Length; j++)
		{
			if (j >= blocks.Count)
			{
				break;
			}
			vines[j].prefabRoot.SetActive(value: true);
			vines[j].prefabRoot.transform.position = terrain.WorldVoxelToWorldSpace(blocks[j]) + offset;
			vines[j].animator.SetTrigger("reset");
			vines[j].dynamicBone.enabled = false;
			// Integer Random.Range excludes 3, so the extra yaw is 0, 90 or 180 degrees, added to
			// the pooled vine's current rotation.
			randRotation.y = UnityEngine.Random.Range(0, 3) * 90;
			vines[j].prefabRoot.transform.Rotate(randRotation);
			StartCoroutine(SingleVineAttack(vines[j]));
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
		}
	}

	private IEnumerator SingleVineAttack(AttackVine v)
	{
		// activeVines covers the whole timeline from rise to hide, about 9 to 12 seconds (0.25 +
		// 0.75 + 2..5 + 3 + 3).
		activeVines++;
		yield return new WaitForSeconds(0.25f);
		v.animator.SetTrigger("attack_start");
		v.source.pitch = UnityEngine.Random.Range(0.5f, 2.5f);
		v.source.PlayOneShot(startClip, startVolume);
		v.dirt.Emit(40);
		yield return new WaitForSeconds(0.75f);
		// Only from here until attack_stop can DamagePlayer hurt the player with this vine.
		v.dynamicBone.enabled = true;
		v.attacking = true;
		attackingVines++;
		yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
		v.animator.SetTrigger("attack_stop");
		v.attacking = false;
		attackingVines--;
		v.source.PlayOneShot(endClip, startVolume);
		yield return new WaitForSeconds(3f);
		v.dirt.Emit(40);
		yield return new WaitForSeconds(3f);
		activeVines--;
		v.prefabRoot.SetActive(value: false);
	}

	private IEnumerator CheckPlayerNearby()
	{
		while (true)
		{
			if (player == null || activeVines <= 0)
			{
				yield return null;
				continue;
			}
			// 400 is a squared distance, so the player counts as near within 20 units of the
			// origin.
			if (Vector3.SqrMagnitude(player.position - attackOrigin) < 400f)
			{
				playerNear = true;
				yield return null;
				continue;
			}
			// Once the player is out of range the check slows to every 2.5 seconds, so playerNear
			// can lag that long after the player returns.
			playerNear = false;
			yield return new WaitForSeconds(2.5f);
		}
	}

	private IEnumerator DamagePlayer()
	{
		while (true)
		{
			if (!playerNear)
			{
				yield return null;
			}
			if (activeVines <= 0)
			{
				yield return null;
			}
			for (int i = 0; i < vines.Length; i++)
			{
				// 4.25 is a squared distance, about 2.06 units from the vine root.
				if (vines[i].prefabRoot.activeSelf && vines[i].attacking && Vector3.SqrMagnitude(player.position - vines[i].prefabRoot.transform.position) <= 4.25f)
				{
					Attack(vines[i]);
					// After a hit, the scan pauses half a second before checking the next vine.
					yield return new WaitForSeconds(0.5f);
				}
			}
			yield return null;
		}
	}

	private void Attack(AttackVine v)
	{
		v.source.pitch = UnityEngine.Random.Range(0.5f, 2f);
		v.source.PlayOneShot(attackClip, attackVol);
		Vector3 origin = v.prefabRoot.transform.position + Vector3.up;
		// Applies the damage set in Start (20 bludgeon) in a 2-unit sphere one unit above the vine
		// root, with no falloff and only on the player layer.
		DamageManager.instance.DamageSphere(origin, playerMask, damage, 2f, dmgFalloff: false);
	}
}
