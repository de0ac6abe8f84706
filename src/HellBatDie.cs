/*
 * Death state: entry broadcasts OnDie through the bat's parent hierarchy, the death sound plays
 * once after one second, and the parent object is destroyed after ten seconds.
 */
using UnityEngine;

public class HellBatDie : State {
    public HellBatAI ai;
    float  time;
    bool screamed;
    public HellBatDie () : base()
    {
        label = StateLabel.Die;
    }

    public override void Initialize()
    {
        ai = (HellBatAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        ai.transform.parent.BroadcastMessage("OnDie");
        time = 0;
        screamed = false;
    }

    public override void Update()
    {
        time += Time.deltaTime;

        if (time > 1f && !screamed) {
            screamed = true;
            ai.aiAudio.PlayDeathSound();
        }

        if(time > 10f) {
        
            GameObject.Destroy(ai.transform.parent.gameObject);
        }
    }
}
