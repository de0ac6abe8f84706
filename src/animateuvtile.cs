using UnityEngine;

public class AnimateUVTile : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Caches the renderer; Update assumes it is present.
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        float time = Time.time * scrollSpeed;

        // Only the normal map scrolls, looping as the offset grows.
        rend.material.SetTextureOffset("_BumpMap", new Vector2(time, 0));
    }
    public Renderer rend;
    public float scrollSpeed = 0.5f;
}
