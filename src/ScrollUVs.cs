/*
 * Scrolls a named texture horizontally on this renderer's own material instance, adding speed per
 * second to the offset each frame.
 */
using UnityEngine;

public class ScrollUVs : MonoBehaviour
{
	[Header("Speed to scroll the UVs of _MainTex")]
	public float speed = 1f;
	public string texName = "_MainTex";

	
	private Vector2 offset;
	private Material mat;

	void Start()
	{
		mat    = GetComponent<Renderer>().material;
		offset = Vector2.zero;
	}

	

	void Update()
	{
		offset.x += Time.deltaTime * speed;

		mat.SetTextureOffset(texName, offset);
	}
}
