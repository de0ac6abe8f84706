/*
 * Invokes triggerEvent once, on the first frame after more than secondsToDelay seconds have passed
 * since enable; each re-enable resets the timer and arms it again.
 */
using UnityEngine;
using UnityEngine.Events;


public class TriggerEventAfterDelay : MonoBehaviour 
{
	public float secondsToDelay = 2;
    public UnityEvent triggerEvent;

	private float timeSinceStart = 0;

	private bool triggered = false;

	void OnEnable()
	{
		timeSinceStart = 0;
		triggered = false;
	}
	void Update()
	{
		if(triggered)
			return;
		
		timeSinceStart += Time.deltaTime;
		
		if(timeSinceStart > secondsToDelay)
		{
			triggerEvent.Invoke();
			triggered = true;
		}
	}
}
