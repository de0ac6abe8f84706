// Stands in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the
// camera effects the game switches and tunes. They keep their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }

    public class DepthOfField : MonoBehaviour { }

    public class GlobalFog : MonoBehaviour
    {
        public float height = 1.0f;
        public float heightDensity = 2.0f;
    }
}
