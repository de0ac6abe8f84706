/*
 * Builds a loot table from a difficulty bundle at Awake. On TriggerLoot or OnDie it sprays the
 * rolled items out of the object pool one at a time, each with a random upward impulse. Each
 * LootDrop entry yields a count in one of three ways: a fixed count, a uniform count between min
 * and max, or a number of independent percentage rolls. Other code can append entries through
 * AddLoot after Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LootDrop {
    public PooledType type;
    public bool useMinMax = false;
    public bool ignoreProbability = false;
    public int numDrops = 1;
    public int perDropProbability = 10;
    public int min = 1;
    public int max = 2;

    public LootDrop(PooledType lootType, int num, int prob) {
        type = lootType;
        numDrops = num;
        perDropProbability = prob;
    }

    /// <summary>
    /// This form always turns on min-max mode; the count is drawn between inMin and inMax, both
    /// inclusive.
    /// </summary>
    public LootDrop(PooledType lootType, bool doMinMax, int inMin, int inMax) {
        type = lootType;
        useMinMax = true;
        min = inMin;
        max = inMax;
    }
}

public class SprayLoot : MonoBehaviour 
{
    [Header("Loot Spawned OnDie")]
    public Transform origin;

    public LootBundle bundle;

    List<LootDrop> loot;

    void Awake() {
        if (origin == null) {
            origin = transform;
        }

        loot = new List<LootDrop>();
        // Bundles without a case here add nothing in the switch; the three boss bundles get their
        // shared table below.
        switch(bundle) {
            case LootBundle.SUPER_EASY:
                loot.Add(new LootDrop(PooledType.SPIRIT_DUST, true, 1, 2));
                loot.Add(new LootDrop(PooledType.DIAMOND_SHARD, 1, 2));
                loot.Add(new LootDrop(PooledType.EMERALD_SHARD, 1, 2));
                loot.Add(new LootDrop(PooledType.HEAL_DROP, 1, 10));
                break;
            case LootBundle.EASY_ENEMY:
                loot.Add(new LootDrop(PooledType.SPIRIT_DUST, true, 2, 3));
                // Count-and-percent form: five rolls at 2 percent each, so zero to five shards.
                loot.Add(new LootDrop(PooledType.DIAMOND_SHARD, 5, 2));
                loot.Add(new LootDrop(PooledType.EMERALD_SHARD, 5, 2));
                loot.Add(new LootDrop(PooledType.RUBY_SHARD, 1, 2));
                loot.Add(new LootDrop(PooledType.HEAL_DROP, 1, 25));
                break;
            case LootBundle.MED_ENEMY:
                loot.Add(new LootDrop(PooledType.SPIRIT_DUST, true, 5, 6));
                loot.Add(new LootDrop(PooledType.DIAMOND_SHARD, 8, 2));
                loot.Add(new LootDrop(PooledType.EMERALD_SHARD, 8, 2));
                loot.Add(new LootDrop(PooledType.RUBY_SHARD, 8, 2));
                loot.Add(new LootDrop(PooledType.EMERALD_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.DIAMOND_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.RUBY_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.HEAL_DROP, 2, 25));
                break;
            case LootBundle.HARD_ENEMY:
                loot.Add(new LootDrop(PooledType.SPIRIT_DUST, true, 7, 10));
                loot.Add(new LootDrop(PooledType.DIAMOND_SHARD, 8, 5));
                loot.Add(new LootDrop(PooledType.EMERALD_SHARD, 8, 5));
                loot.Add(new LootDrop(PooledType.RUBY_SHARD, 8, 5));
                loot.Add(new LootDrop(PooledType.EMERALD_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.DIAMOND_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.RUBY_GEMSTONE, 1, 1));
                loot.Add(new LootDrop(PooledType.HEAL_DROP, 3, 25));
                break;
        }

        if(bundle == LootBundle.EASY_BOSS || bundle == LootBundle.MED_BOSS || bundle == LootBundle.HARD_BOSS) {
            loot.Add(new LootDrop(PooledType.SPIRIT_DUST, true, 5, 10));
            loot.Add(new LootDrop(PooledType.DIAMOND_SHARD, 3, 20));
            loot.Add(new LootDrop(PooledType.RUBY_SHARD, 3, 20));
            loot.Add(new LootDrop(PooledType.EMERALD_SHARD, 3, 20));
            loot.Add(new LootDrop(PooledType.EMERALD_GEMSTONE, 1, 10));
            loot.Add(new LootDrop(PooledType.RUBY_GEMSTONE, 1, 10));
            loot.Add(new LootDrop(PooledType.DIAMOND_GEMSTONE, 1, 10));
            // Min-max form with 4 and 4, so exactly four heal drops.
            loot.Add(new LootDrop(PooledType.HEAL_DROP, true, 4, 4));
        }
    }

    public void AddLoot(LootDrop lootDrop) {
        loot.Add(lootDrop);
    }

    public void TriggerLoot() {
        // Each call starts its own spray, so two calls drop the table twice.
        StartCoroutine("Spray");
    }

    static float randForce = 2f;
    static float vertForce = 6.5f;

    void OnDie() {
        // OnDie reaches a disabled component too; the Waspet disables this before bursting on its
        // target, so that it drops no loot.
        if (enabled)
            TriggerLoot();
    }

    IEnumerator Spray() {
        Vector3 p = new Vector3();

        for (int i = 0; i < loot.Count; ++i) {
            int numToDrop = 0;
            if (loot[i].ignoreProbability) {
                numToDrop = loot[i].numDrops;
            }
            else if(loot[i].useMinMax) {
                // Random.Range on ints excludes the upper bound, hence the +1; min 2 and max 3
                // yields 2 or 3.
                numToDrop = Random.Range(loot[i].min, loot[i].max + 1);
            }
            else {
                for (int j = 0; j < loot[i].numDrops; ++j) {
                    // Range(0, 100) gives 0 to 99, so a probability of 10 passes on 10 of the 100
                    // values.
                    if (Random.Range(0, 100) < loot[i].perDropProbability) {
                        ++numToDrop;
                    }
                }
            }

            for (int d = 0; d < numToDrop; ++d) {
                GameObject obj = ObjectPool.instance.GetObjectFromPool(loot[i].type);

                p = origin.position;
                p.y += 0.75f; //account for height
                obj.transform.position = p;

                Rigidbody body = obj.GetComponent<Rigidbody>();
                // The sideways push is up to 2 each way on x and z and the upward push is 6.5,
                // applied once as an impulse.
                body.AddForce(new Vector3(Random.Range(-randForce, randForce), vertForce, Random.Range(-randForce, randForce)), ForceMode.Impulse);

                // The 0.05-second gap spreads the drops out; a table rolling 20 items takes about
                // one second.
                yield return new WaitForSeconds(0.05f);
            }
        }

        yield return null;
    }
}
