/*
 * Shows or hides the object's MeshRenderer on TurnOn and TurnOff, with no gradual fade.
 */
using UnityEngine;

public class FadeOffMesh : MonoBehaviour
{
    void Awake()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
    }

    public void TurnOn()
    {
        meshRenderer.enabled = true;
    }

    public void TurnOff()
    {
        meshRenderer.enabled = false;
    }

    public MeshRenderer meshRenderer;
}
