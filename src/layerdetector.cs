/*
 * Polls a sphere around the object every timeBetweenUpdates seconds once startDelay has passed. It
 * invokes detectedEvent when any collider in layersToDetect overlaps the sphere.
 */
using UnityEngine;
using UnityEngine.Events;

public class LayerDetector : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        timeSinceUpdate += Time.deltaTime;
        timeSinceStart += Time.deltaTime;
        // timeSinceUpdate keeps growing during startDelay, so the first check can happen on the
        // first frame after the delay ends.
        if (timeSinceUpdate >= timeBetweenUpdates && timeSinceStart > startDelay)
        {
            timeSinceUpdate = 0.0f;
            if (Physics.CheckSphere(transform.position, radius, layersToDetect))
            {
                if (detectedEvent != null)
                {
                    detectedEvent.Invoke();
                }

                if (destroySelfAfterDetection)
                {
                    // Only this component is removed; the GameObject stays.
                    Destroy(this);
                }
            }
        }
    }

    /// <summary>
    /// A static one-off test for any Player-layer collider within distance of point.
    /// </summary>
    public static bool CheckPlayerNearby(Vector3 point, float distance)
    {
        LayerMask layersToTest = (1 << LayerMask.NameToLayer("Player"));
        return Physics.CheckSphere(point, distance, layersToTest);
    }

    public LayerMask layersToDetect;
    public float startDelay;
    float timeSinceUpdate;
    float timeSinceStart;
    public float radius = 45.0f;

    public float timeBetweenUpdates = 2.0f;

    public bool destroySelfAfterDetection = true;

    public UnityEvent detectedEvent;
}
