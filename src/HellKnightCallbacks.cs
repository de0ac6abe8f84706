/*
 * Spawns the effects of the hell knight's attacks. These are a pooled inferno fired upward from
 * infernoPoint, a timed slash impact effect, and a pooled fire shot aimed at the knight's current
 * target.
 */
using UnityEngine;
using System.Collections;

public class HellKnightCallbacks : MonoBehaviour
{
    public HellKnightAI hellKnight;
    public Transform infernoPoint;
    public Transform castPoint;

    public GameObject slashImpactEffects;

    public void InfernoAttack() 
    {
        GameObject infernoObj = ObjectPool.instance.GetObjectFromPool(PooledType.ENEMY_INFERNO, infernoPoint.position, true);
        InfernoAI inferno = infernoObj.GetComponent<InfernoAI>();
        // The inferno is fired straight up, to a point one unit above infernoPoint, with no target
        // transform and zero deviation.
        inferno.Fire(infernoPoint.position, infernoPoint.position + Vector3.up, null, Vector3.zero, false);
	}

    public void SlashHit() 
    {
        StartCoroutine(SlashImpact());
	}
    IEnumerator SlashImpact() 
    {
        slashImpactEffects.SetActive(true);
        // Each call runs its own timer, so after overlapping calls the first timer to finish hides
        // the effect.
        yield return new WaitForSeconds(3.5f);
        slashImpactEffects.SetActive(false);
	}

    public void CastAttack() 
    {
        if(hellKnight.currentTarget == null) 
        {
            return;
        }

        // Each axis of the deviation is drawn independently within ±0.05.
        float err = .05f;

        GameObject projObj = ObjectPool.instance.GetObjectFromPool(PooledType.FIRE_SHOT);

        Vector3 deviation;
        deviation.x = Random.Range(-err, err);
        deviation.y = Random.Range(-err, err);
        deviation.z = Random.Range(-err, err);

        IProjectile[] iprojects = projObj.GetComponents<IProjectile>();
        // Every IProjectile component on the pooled object receives the same Fire call, with the
        // same origin, target and deviation.
        foreach(IProjectile proj in iprojects) 
        {
            proj.Fire(castPoint.position, hellKnight.currentTarget.target.transform.position, hellKnight.currentTarget.target.transform, deviation, true);
        }
	}
}
