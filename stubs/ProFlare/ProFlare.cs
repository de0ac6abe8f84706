// Stands in for the ProFlare lens-flare asset's ProFlare component: it keeps the overall flare
// scale that FadeOffFlare shrinks and restores, and draws nothing.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
    public float GlobalScale;
}
