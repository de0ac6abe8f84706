using UnityEngine;

/// <summary>
/// Bakes skinned mesh renderer into vertex coordinates, so it can be deformed as voxels are destroyed.
/// </summary>
public class BakeSkinOnDestroy : MonoBehaviour {
	public SkinnedMeshRenderer skinMesh;
	private Mesh mesh;

	/// <summary>
	/// A new Mesh and GameObject are made on each call, so calling this more than once leaves
	/// several copies behind.
	/// </summary>
	public void OnDelete() {
		mesh = new Mesh ();
		skinMesh.BakeMesh (mesh);

		GameObject bakedGameObj = new GameObject ("baked_skin");
		// Only position and rotation are copied; the baked object keeps the default scale.
		bakedGameObj.transform.position = transform.position;
		bakedGameObj.transform.rotation = transform.rotation;

        MeshRenderer mr = bakedGameObj.AddComponent<MeshRenderer> ();
		MeshFilter mf = bakedGameObj.AddComponent<MeshFilter> ();
		mr.material = skinMesh.material;
		mf.mesh = mesh; 
	}
}
