/*
 * Copies the camera's position and rotation onto this object every LateUpdate.
 */
using UnityEngine;

public class FPSWandMotion : MonoBehaviour {
    public Transform cameraTransform;

    void LateUpdate ()
    {
        transform.position = cameraTransform.position;
        transform.rotation = cameraTransform.rotation;
    }
}
