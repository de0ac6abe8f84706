/*
 * Central damage and push service, reached through a static instance set in Awake. ApplyDamage
 * picks a layer mask by receiver group, and every damage path ends in the six-argument
 * DamageSphere. That method gathers colliders in a sphere, resolves each one to a Damageable and
 * applies the damage once per Damageable, optionally scaled by distance. PushPlayer asks the AI
 * target manager for nearby players and pushes their movement away from a point.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageManager : MonoBehaviour {

    public static DamageManager instance = null;
    public LayerMask enemyLayers;
    public LayerMask playerLayers;
    public LayerMask allDamageable;
    AITargetManager targetManager;

    void Awake () {
		instance = this;
	}

	void Start() {
		//Get references to spawn manager scripts
		targetManager = AITargetManager.instance;
	}

    /// <summary>
    /// A receiver value that matches no case does nothing.
    /// </summary>
    public void ApplyDamage(DamageReciever recievers, Vector3 position, LayerMask layersToDamage, Damage damage, float dmgRadius, bool dmgFalloff) { 
	    switch (recievers) {
	    case DamageReciever.CUSTOM:
		    DamageSphere(position, layersToDamage, damage, dmgRadius, dmgFalloff);
		    break;
	    case DamageReciever.PLAYERS:
		    DamagePlayers(position, damage, dmgRadius, dmgFalloff);
		    break;
	    case DamageReciever.ENEMIES:
		    DamageEnemies(position, damage, dmgRadius, dmgFalloff);
		    break;
	    case DamageReciever.ALL:
		    DamageAll(position, damage, dmgRadius, dmgFalloff);
		    break;
	    }
    }

	/// <summary>
	/// A reused buffer that GetTargetsNearPosition refills by ref on every push.
	/// </summary>
	private List<AITarget> tgts = new List<AITarget>();

	public void PushPlayer (Vector3 pushOrigin, float radius, bool small) {
		// Players are searched within 1.5 times the given radius.
		targetManager.GetTargetsNearPosition(AITargetsEnum.PLAYER, pushOrigin, radius * 1.5f, ref tgts);

		// Small pushes use force 5 and others use 10, applied along the unit direction away from
		// the origin.
		float power = small ? 5f : 10f;

		for (int i=0; i < tgts.Count; i++) {
			Vector3 force = (tgts[i].targetTransform.position - pushOrigin).normalized * power;
			FPSMovement movement = tgts[i].gameObject.GetComponent<FPSMovement>();
			movement.PushPlayer(force);
		}
	}

    public void DamageSphere (Vector3 position, LayerMask layersToDamage, Damage damage, float dmgRadius, bool dmgFalloff) {
	    DamageSphere(position, layersToDamage, damage, dmgRadius, dmgFalloff, null);
    }

    public void DamageEnemies (Vector3 position, Damage damage, float dmgRadius, bool dmgFalloff) {
	    DamageSphere(position, enemyLayers, damage, dmgRadius, dmgFalloff, null);
    }

    public void DamagePlayers (Vector3 position, Damage damage, float dmgRadius, bool dmgFalloff) {
	    DamageSphere(position, playerLayers, damage, dmgRadius, dmgFalloff, null);
    }

    public void DamageAll (Vector3 position, Damage damage, float dmgRadius, bool dmgFalloff) {
	    DamageSphere(position, allDamageable, damage, dmgRadius, dmgFalloff, null);
    }
	
	/// <summary>
	/// Holds the Damageables already hit in the current call, because several colliders can resolve
	/// to the same one.
	/// </summary>
	private List<Damageable> thingsDamaged = new List<Damageable>();
	
	/// <summary>
	/// Passing ignoreDamageable exempts that one object, for example the source of the damage.
	/// </summary>
	public void DamageSphere (Vector3 position, LayerMask layersToDamage, Damage damage, float dmgRadius, bool dmgFalloff, Damageable ignoreDamageable) {
		Collider[] colliders = Physics.OverlapSphere(position, dmgRadius, layersToDamage);
		
		thingsDamaged.Clear();
		
		for (int i=0; i < colliders.Length; i++) {
			Damageable d = Damageable.FindDamageable(colliders[i]);
			if (!d) continue;
			if (d == ignoreDamageable) continue;
			if (thingsDamaged.Contains(d)) continue;
			thingsDamaged.Add(d);
			
			if (dmgFalloff) {
				// Falloff is quadratic, measured from each collider's transform; at half the
				// radius the percent is 1 - 0.25 = 0.75. The scaled copy leaves the caller's
				// Damage unchanged.
				Damage dmgCopy = new Damage(damage.amount, damage.type);
				
				//Apply % damage falloff
				float percent = (1f - (position-colliders[i].transform.position).sqrMagnitude / (dmgRadius*dmgRadius));

				//Scale the damage
				dmgCopy.ScaleByPercent(percent);
				d.AddDamage(dmgCopy);
			}
			else {
				// Without falloff, every target receives the same Damage object.
				d.AddDamage(damage);
			}
		}
	}
	
}
