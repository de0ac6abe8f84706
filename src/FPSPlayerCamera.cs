/*
 * Keeps camTranslation 0.65 units above the target, easing toward it each LateUpdate with
 * SmoothDamp over about 0.075 s. SetCameraToGoalPosition jumps straight there without easing.
 */
using UnityEngine;

public class FPSPlayerCamera : MonoBehaviour
{
    public FPSMovement fpsMovement;
    public Transform camTranslation;
    public Transform target;
    float cameraOffset = 0.65f;
    Vector3 dampVel;
    void LateUpdate()
    {
        Vector3 targetPos = target.position;
        targetPos.y += cameraOffset;
        camTranslation.position = Vector3.SmoothDamp(camTranslation.position, targetPos, ref dampVel, 0.075f, Mathf.Infinity, Time.deltaTime);
    }
    public void SetCameraToGoalPosition()
    {
        Vector3 targetPos = target.position;
        targetPos.y += cameraOffset;
        camTranslation.position = targetPos;
    }
    public void PainKick()
    {
        
    }
}
