/*
 * Death state that plays the death animation, calls OnDie on the boss once at two seconds, and at
 * twenty seconds broadcasts OnDelete to the parent object and destroys it.
 */
using UnityEngine;

public class DarkMotherDie : State
{
	public DarkMotherAI ai;
	
	float time;
	bool died;
	
	public DarkMotherDie()
	{
		label = StateLabel.Die;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkMotherAI;
	}
	
	public override void EnterState()
	{
		time = 0f;
		died = false;
		ai.animator.SetTrigger("trigger_die");
	}

	public override void Update()
	{
		time += Time.deltaTime;

		if(time > 2 && !died)
		{
			died = true;
			ai.SendMessage("OnDie");
		}

		if(time > 20)
		{
			ai.transform.parent.gameObject.BroadcastMessage("OnDelete");
			GameObject.Destroy(ai.transform.parent.gameObject);
		}
	}
}
