/*
 * While its projectile is still in flight, repeatedly fires pooled inferno shots with a small
 * random spread at the closest target its vision reports.
 */
using UnityEngine;

public class FlameBurstAI : MonoBehaviour {
	
	public BaseProjectile projectile;
	public AIVision vision;
	private PotentialTarget target;
	private float timeSinceAttack;

	private float timePerAttack = 0.45f;

	void OnEnable() {
		// Starting with a full timer lets the first shot go as soon as a target appears.
		timeSinceAttack = timePerAttack;
	}

	void Update () {
		if(projectile.impacted)
			return;

		// The timer runs even with no target, so a newly seen target is fired on without waiting.
		timeSinceAttack += Time.deltaTime;
		target = vision.GetClosestActiveTarget();

		if(target == null) {
			return;
		}

		if(timeSinceAttack >= timePerAttack) {
			timeSinceAttack = 0f;
			SecondaryAttack();
		}
	}

	public void SecondaryAttack() {
		if(target.target.targetTransform == null)
			return;

		float spread = 0.2f;

		GameObject homeSeekBurst = ObjectPool.instance.GetObjectFromPool(PooledType.INFERNO_SHOT);

		Vector3 localSpread;
		localSpread.x = Random.Range(-spread, spread);
		localSpread.y = Random.Range(-spread, spread);
		localSpread.z = Random.Range(-spread, spread);

		IProjectile[] scripts = homeSeekBurst.GetComponents<IProjectile>();
		foreach(IProjectile script in scripts) {
			script.Fire(transform.position, target.target.targetTransform.position, target.target.targetTransform, localSpread, true);
		}
	}
}
