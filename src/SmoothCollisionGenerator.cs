/*
 * Keeps a small collision mesh around originTransform that follows the terrain's voxels. Each
 * physics step converts the tracked position to a voxel coordinate. When that coordinate changes,
 * a size-cubed block of solid or empty voxels is sampled, and the MeshCollider's mesh is rebuilt
 * from it with MarchingCubes. In Start the object is detached from its parent and placed at the
 * world origin, because the offset given to MarchingCubes is already in world space. With
 * debugDraw on, the mesh is also drawn each step with debugMat.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;

public class SmoothCollisionGenerator : MonoBehaviour
{
	[Header("Debug Settings")]
	public bool debugDraw;
	public Material debugMat;
	public Transform originTransform;
    
	[Header("Toggle friction state (from script)")]
	public float friction;
	
	TerrainManager terrain;
    
	Mesh mesh;
	MeshCollider meshCollider;
	PhysicMaterial phsMat;
	
	[Header("Total size in voxels")]
	int size = 4;
	
	IntVec3 p;
    IntVec3 prevP;
    
	Vector3 originOffset;
	Vector3 offset;
    Vector3 voxelSize;
    Vector3 halfVoxel;
    
	List<Vector3> verts = new List<Vector3> ();
	List<int> index = new List<int> ();

    
	float[,,] voxels;

	void Start ()
	{
		terrain = TerrainManager.instance;

        float voxelScale = terrain.data.voxelSize;
        voxelSize = new Vector3(voxelScale, voxelScale, voxelScale);
        halfVoxel = voxelSize * 0.5f;
		
		// Half the block's width, negated, so the sampled block is centred on originTransform;
		// with size 4 and a voxel size of 1, the corner sits 2 units lower on each axis.
		float originoffsetscaled = size * 0.5f * voxelSize.x;
		originOffset = new Vector3(-originoffsetscaled, -originoffsetscaled, -originoffsetscaled);
		
		meshCollider = GetComponent<MeshCollider> ();
		phsMat = meshCollider.material;

		mesh = new Mesh ();
        mesh.MarkDynamic ();
        
        voxels = new float[size, size, size];
		
		gameObject.transform.parent = null;
		gameObject.transform.position = Vector3.zero;
	}
    
	void FixedUpdate ()
	{
		UpdateCollision ();
		RenderMesh ();
	}

	void UpdateCollision ()
	{
		// Friction is pushed to the physics material every step, even when the mesh is not
		// rebuilt.
		phsMat.staticFriction = friction;

		p = terrain.WorldSpaceToWorldVoxel (originTransform.position + originOffset);

        // Rebuilding only when the voxel cell changes leaves the mesh and collider untouched while
        // the tracked point stays within one cell.
        if (p == prevP)
            return;
		
		prevP = p;
        
		int s = size;

		IntVec3 w = new IntVec3 ();
		w.x = p.x;

		byte brush;
		for (int x = 0; x < s; x++) {
			w.y = p.y;
			for (int y = 0; y < s; y++) {
				w.z = p.z;
				for (int z = 0; z < s; z++) {
					brush = terrain.GetWorldVoxel (w);
					// Any nonzero voxel counts as solid, so the field holds only 0 or 1.
					voxels [x, y, z] = brush > 0 ? 1 : 0;
					w.z++;
				}
				w.y++;
			}
			w.x++;
		}
		
        // The block corner in world units plus half a voxel; for example, p = (3,0,0) with a voxel
        // size of 1 gives (3.5, 0.5, 0.5).
        offset = p.AsVector3 ();
        offset.Scale(voxelSize);
        offset += halfVoxel;

        
        MarchingCubes.CreateMesh (voxels, voxelSize.x, offset, verts, index);
        
        // The previous mesh is destroyed before it is replaced, so rebuilds do not leave
        // unreferenced Mesh objects behind.
        Destroy (mesh);
        mesh = new Mesh ();
        mesh.vertices = verts.ToArray ();
        mesh.triangles = index.ToArray ();
        
        meshCollider.sharedMesh = mesh;
        
	}

	void RenderMesh ()
	{
        if(!debugDraw)
            return;
        
		MaterialPropertyBlock props = new MaterialPropertyBlock ();
		int layer = 15;
		Material mat = debugMat;
		Camera cam = GetComponent<Camera> ();
		int subMeshIndex = 0;
		bool castShadows = true;
		bool receiveShadows = true;
		
		// An identity matrix is used because the object sits at the world origin and the vertices
		// are already placed in world space.
		Graphics.DrawMesh (mesh, Matrix4x4.identity, mat, layer, cam, subMeshIndex, props, castShadows, receiveShadows);

	}
}
