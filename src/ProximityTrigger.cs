/*
 * Fires a UnityEvent whenever vision sees an active target, at most once per timeBetweenTriggers
 * seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProximityTrigger : MonoBehaviour 
{
    public AIVision vision;

    public UnityEvent triggerEvent;

    float timeSinceTriggered = 0;
    public float timeBetweenTriggers = 10;

    void Start() {
        vision = GetComponent<AIVision>();
    }

    void OnEnable() {
        timeSinceTriggered = timeBetweenTriggers; //first iteration opens the gate
    }

    void Update() {
        timeSinceTriggered += Time.deltaTime;
        // After a trigger at time 0 with the default of 10, no check happens until 10 seconds have
        // passed.
        if (timeSinceTriggered < timeBetweenTriggers) {
            return;
        }

        if (vision.GetClosestActiveTarget() != null) {
            timeSinceTriggered = 0;
            triggerEvent.Invoke();
        }
    }
}
