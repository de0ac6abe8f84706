/*
 * Turns the object each frame so it faces along the main camera's backward direction and shares
 * the camera's up vector.
 */
using UnityEngine;

public class LookAtMainCamera : MonoBehaviour
{
    void OnEnable()
    {
        // Camera.main is read only when the component is enabled.
        look_at_camera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + look_at_camera.transform.rotation * Vector3.back, look_at_camera.transform.rotation * Vector3.up);
    }
    public Camera look_at_camera;
}
