/*
 * On entry, broadcasts OnDie through the parent object's hierarchy, then destroys that parent
 * object once 20 s have passed in this state.
 */
using UnityEngine;

public class VileShamanDie : State
{
    private float time;
    public VileShamanAI ai;

    public VileShamanDie()
    {
        label = StateLabel.Die;
    }

    override public void Initialize()
    {
        ai = (VileShamanAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        ai.transform.parent.BroadcastMessage("OnDie");
        time = 0f;
    }
    
    override public void Update()
    {
        time += Time.deltaTime;

        if (time > 20)
            GameObject.Destroy(ai.transform.parent.gameObject);
    }
}
