/*
 * Holds a block's temperature, damage timer, voxel coordinate, smoke and mesh.
 */
using UnityEngine;
using radium;

public class InfernoBlock : MonoBehaviour {

	public float temperature;
	public float timeSinceDamage;
	public IntVec3 voxel;
	public ParticleSystem smoke;
	public MeshRenderer mesh;

}
