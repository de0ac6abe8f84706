/*
 * Bobs a pooled item drop up and down around the local height it had when enabled. It returns the
 * drop to the ITEMDROP pool after three seconds, or at once when Collected runs.
 */
using UnityEngine;

public class ItemDrop : MonoBehaviour {

    private bool collected;

    private float life_time=3;
    private float y_init;
    private float amplitude=0.1f;
    private float speed=10;
    private float rand_offset;

    void OnEnable(){
        // Capturing y_init on every enable makes each reuse bob around its new spawn height.
        y_init = transform.localPosition.y;
        rand_offset = Random.value;
        life_time = 3;
        collected=false;
    }

    void Collected(){
        if(!collected){
            collected = true;
        }
        Recycle();
    }

    void Recycle(){
        ObjectPool.instance.AddObjectToPool(PooledType.ITEMDROP, gameObject);
    }

    void Update(){

        Vector3 lpos = transform.localPosition;
        // Amplitude 0.1 and speed 10 give a bob of plus or minus 0.1 at about 1.6 cycles per
        // second. rand_offset puts drops out of step with each other.
        lpos.y = y_init + amplitude*Mathf.Sin(speed*(Time.time + rand_offset));
        transform.localPosition = lpos;

        life_time-=Time.deltaTime;
        if(life_time <= 0){
            Recycle();
        }
    }
}
