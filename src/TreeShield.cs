/*
 * Animates a shield's material each frame by scrolling a texture offset and pulsing a slice
 * amount; the static instance points to the last shield started.
 */
using UnityEngine;

public class TreeShield : MonoBehaviour {
	public static TreeShield instance;

	public float speed = 0.05f;
	public float pulseSpeed = 0.5f;
	public float pulseMag = 0.2f;
	Vector2 offset;
	Material mat;

	void Start() {
		instance = this;
		mat = GetComponent<Renderer>().material;
		offset = new Vector2();
	}

	void Update() {
		offset.x += Time.deltaTime * speed;
		mat.SetTextureOffset("_SliceGuide", offset);


		// The absolute sine keeps the value between 0 and pulseMag; with the defaults it peaks at
		// 0.2 every 2π seconds.
		mat.SetFloat("_SliceAmount", Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * pulseSpeed) * pulseMag));
	}
}
