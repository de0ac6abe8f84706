/*
 * Scrolls this object's main texture sideways each frame, at speed units per second.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour
{
    [Header("Speed to scroll the UVs of _MainTex")]
    public float speed = 1f;

    private Vector2 offset;
    private Material mat;

    void Start()
    {
        mat = GetComponent<Renderer>().material;
        offset = new Vector2();
    }

    // Update is called once per frame
    void Update()
    {
        // At speed 1 the offset moves one full texture width per second.
        offset.x += Time.deltaTime * speed;
        mat.SetTextureOffset("_MainTex", offset);
    }
}
