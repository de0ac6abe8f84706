using UnityEngine;

public class SetRenderLayer : MonoBehaviour
{
	[Header("Affects all materials on gameobject")]
	public int renderLayer;

	private Renderer[] materials;
	// Use this for initialization
	void Start ()
	{
		materials = GetComponentsInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0; i < materials.Length; i++)
		{
			// Reapplied every frame so that any later material swap is overridden too; each
			// .material access gives the renderer its own instance.
			materials[i].material.renderQueue = renderLayer;
		}
	}
}
