/*
 * Death state that sends OnDie to the tick on entry and destroys its parent object three seconds
 * later.
 */
using UnityEngine;

public class DarkTickDie : State
{
	public DarkTickAI ai;
	private float time_in_state;
	
	public DarkTickDie()
	{
		label = StateLabel.Die;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkTickAI;
	}
	
	public override void EnterState()
	{
        ai.SendMessage("OnDie");
		time_in_state = 0f;
	}
	
	public override void Update()
	{	
		time_in_state += Time.deltaTime;
        if (time_in_state > 3)
        {
			GameObject.Destroy(ai.transform.parent.gameObject);
		}
	}
}
