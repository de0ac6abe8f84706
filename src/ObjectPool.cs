/*
 * Keeps prewarmed queues of reusable GameObjects keyed by PooledType and hands them out through a
 * static instance. Awake registers every PoolSet in pool_dict and instantiates its amount of
 * copies. Each copy is parked through AddObjectToPool under inactiveGrp and deactivated.
 * GetObjectFromPool dequeues one, or instantiates a new copy when the queue is empty, and moves it
 * under activeGrp at the requested position. Callers hand objects back with AddObjectToPool, the
 * only place they rejoin a queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectPool : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so callers such as impact spawners need this component to have woken
	/// first.
	/// </summary>
	public static ObjectPool instance;
	private  List<PoolSet> poolSets;
	public GameObject inactiveGrp;
	public GameObject activeGrp;
	/// <summary>
	/// Each set is added here before its own prewarm loop runs, so AddObjectToPool can index it
	/// during that loop.
	/// </summary>
	private Dictionary<PooledType, PoolSet> pool_dict;

	private void Awake () {
        poolSets = new List<PoolSet>();
        poolSets.Add(new PoolSet(PooledType.TERRAIN_DEBRIS, "loot/terrain_debris", 20));
        poolSets.Add(new PoolSet(PooledType.TERRAIN_LOOT, "loot/terrain_loot", 20));
        poolSets.Add(new PoolSet(PooledType.PREFAB_SEEDER, "misc/prefab_seeder", 300));
        poolSets.Add(new PoolSet(PooledType.SEEKER, "player_attacks/seeker", 30));
        poolSets.Add(new PoolSet(PooledType.SWARM_WASP, "player_attacks/swarm_wasp", 20));
        poolSets.Add(new PoolSet(PooledType.BLOCK_SHOT, "player_attacks/block_shot", 3));
        poolSets.Add(new PoolSet(PooledType.LANTERN, "player_attacks/lantern", 4));
        poolSets.Add(new PoolSet(PooledType.FLAME_BURST, "player_attacks/flame_burst", 3));
        poolSets.Add(new PoolSet(PooledType.SPARK_SHOT, "player_attacks/spark_shot", 10));
        poolSets.Add(new PoolSet(PooledType.SCORCH_FLAME, "player_attacks/scorch_flame", 150));
        poolSets.Add(new PoolSet(PooledType.BOLT, "player_attacks/bolt", 10));
        poolSets.Add(new PoolSet(PooledType.INFERNO_AI, "player_attacks/inferno_ai", 5));
        poolSets.Add(new PoolSet(PooledType.INFERNO_SHOT, "player_attacks/inferno_shot", 30));
        poolSets.Add(new PoolSet(PooledType.ZAP_SHOT, "enemy_attacks/zap_shot", 3));
        poolSets.Add(new PoolSet(PooledType.SPIKE_SHOT, "enemy_attacks/spike_shot", 3));
        poolSets.Add(new PoolSet(PooledType.FIREBALL, "enemy_attacks/fireball", 5));
        poolSets.Add(new PoolSet(PooledType.ACIDBALL, "enemy_attacks/acidball", 5));
        poolSets.Add(new PoolSet(PooledType.DARKBALL, "enemy_attacks/darkball", 5));
        poolSets.Add(new PoolSet(PooledType.POPPER_EGG, "enemy_attacks/popper_egg", 5));
        poolSets.Add(new PoolSet(PooledType.POPPER, "enemy_attacks/popper_prefab", 5));
        poolSets.Add(new PoolSet(PooledType.ACID_SHOT, "enemy_attacks/acid_shot", 5));
        poolSets.Add(new PoolSet(PooledType.BAT, "enemy_attacks/bat", 10));
        poolSets.Add(new PoolSet(PooledType.ENEMY_INFERNO, "enemy_attacks/enemy_inferno_ai", 10));
        poolSets.Add(new PoolSet(PooledType.FIRE_SHOT, "enemy_attacks/fire_shot", 10));
        poolSets.Add(new PoolSet(PooledType.SEEKING_FIREBALL, "enemy_attacks/seeking_fireball", 1));
        poolSets.Add(new PoolSet(PooledType.LITTLE_FIREBALL, "enemy_attacks/little_fireball", 1));
        poolSets.Add(new PoolSet(PooledType.BOLT_RAIN, "block_aoe/bolt_rain", 10));
        poolSets.Add(new PoolSet(PooledType.FIRE_RAIN, "block_aoe/fire_rain", 1));
        poolSets.Add(new PoolSet(PooledType.FIRE_SPREAD_EFFECT, "spread_effect/fire_effect", 100));
        poolSets.Add(new PoolSet(PooledType.FAST_FIRE_SPREAD_EFFECT, "spread_effect/fast_fire_effect", 100));
        poolSets.Add(new PoolSet(PooledType.ENERGY_SPREAD_EFFECT, "spread_effect/energy_effect", 20));
        poolSets.Add(new PoolSet(PooledType.ACID_SPREAD_EFFECT, "spread_effect/acid_effect", 30));
        poolSets.Add(new PoolSet(PooledType.TREASURE_CHEST, "loot/treasure_chest", 5));
		poolSets.Add(new PoolSet(PooledType.RUBY_GEMSTONE, "loot/ruby_gemstone", 10));
		poolSets.Add(new PoolSet(PooledType.EMERALD_GEMSTONE, "loot/emerald_gemstone", 10));
		poolSets.Add(new PoolSet(PooledType.DIAMOND_GEMSTONE, "loot/diamond_gemstone", 10));
		poolSets.Add(new PoolSet(PooledType.RUBY_SHARD, "loot/ruby_shard", 10));
		poolSets.Add(new PoolSet(PooledType.EMERALD_SHARD, "loot/emerald_shard", 10));
		poolSets.Add(new PoolSet(PooledType.DIAMOND_SHARD, "loot/diamond_shard", 10));
        poolSets.Add(new PoolSet(PooledType.SPIRIT_DUST, "loot/spirit_dust", 10));
        poolSets.Add(new PoolSet(PooledType.HEAL_DROP, "loot/health_pickup", 10));
        poolSets.Add(new PoolSet(PooledType.VITAL_TWIG, "loot/vital_twig", 1));
		poolSets.Add(new PoolSet(PooledType.CHARRED_SWITCH, "loot/charred_switch", 1));
		poolSets.Add(new PoolSet(PooledType.AMULET_PROTECTION, "loot/amulet_protection", 1));
		poolSets.Add(new PoolSet(PooledType.AMULET_SPEED, "loot/amulet_speed", 1));
		poolSets.Add(new PoolSet(PooledType.AMULET_BRAVERY, "loot/amulet_bravery", 1));
		poolSets.Add(new PoolSet(PooledType.AMULET_RESISTANCE, "loot/amulet_resistance", 1));
		poolSets.Add(new PoolSet(PooledType.AMULET_STRENGTH, "loot/amulet_strength", 1));
		poolSets.Add(new PoolSet(PooledType.ANCIENT_SCROLL, "loot/ancient_scroll", 1));

        instance = this;
        pool_dict = new Dictionary<PooledType, PoolSet>();
		for(int i = 0; i < poolSets.Count; i++)
		{
			PoolSet set = poolSets[i];
			// Dictionary.Add throws on a repeated PooledType, so each type may appear in only one
			// PoolSet.
			pool_dict.Add(set.type, set);
			 for(int j = 0; j < set.amount; ++j)
			 {
						 
			        // A failed instantiate is only logged and the loop goes on, so that set simply
			        // ends up with fewer prewarmed copies.
			        try
			        {
				       GameObject obj = GameObject.Instantiate(set.prefab) as GameObject;
				       AddObjectToPool(set.type, obj);
			        }
			        catch(Exception e)
			        {
					       Debug.Log("Error Loading Resource in Object Pool: " + set.name + e.Source );
			        }
            }
		}

    }

    public GameObject GetObjectFromPool(PooledType type)
    {
        return GetObjectFromPool(type, Vector3.zero, true);
    }


    /// <summary>
    /// Returns null for a type with no registered set. The queue never runs dry: an empty one
    /// yields a fresh instance, which joins the queue only once it is handed back.
    /// </summary>
    public GameObject GetObjectFromPool(PooledType type, Vector3 position, bool activate)
    {
		PoolSet set;
		pool_dict.TryGetValue(type, out set);
        if (set == null)
        {
            return null;
        }

        GameObject obj;

        // Expand if the pool doesn't feel big enough for everyone
        if (set.objects.Count == 0)
        {
            obj = GameObject.Instantiate(set.prefab) as GameObject;
        }
        else
		{
            obj = set.objects.Dequeue();
        }

        // Objects in use sit under activeGrp and pooled ones under inactiveGrp, so the hierarchy
        // shows which are checked out.
        obj.transform.parent = activeGrp.transform;
        obj.transform.position = position;

        // With activate false the object keeps its current active state, which is inactive when it
        // came from the queue, so the caller must activate it later.
        if (activate)
            obj.SetActive(true);

		// could be useful in the future, but we should limit sending these
		// messages because it's slow
		obj.BroadcastMessage("ResetPoolState", SendMessageOptions.DontRequireReceiver);

        return obj;
    }


    /// <summary>
    /// The object is reparented under inactiveGrp, deactivated and enqueued at the back, so the
    /// oldest returned object is handed out first. pool_dict[type] throws for a type with no set.
    /// Nothing stops the same object being enqueued twice, so each checked-out object should be
    /// returned once.
    /// </summary>
    public void AddObjectToPool(PooledType type, GameObject obj)
    {
        obj.transform.parent = inactiveGrp.transform;
        obj.SetActive(false);

		pool_dict[type].objects.Enqueue(obj);
    }
}
