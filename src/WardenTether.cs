/*
 * Lowers the tether's parent once onto the terrain below, then handles the tether's death with an
 * effect, a sound, and by disabling its target and collider. PlaceTether runs from the first
 * Update and marks itself done.
 */
using radium;
using UnityEngine;
public class WardenTether : MonoBehaviour
{
	public AudioClip deathClip;

	private AudioSource source;

	public GameObject deathEffect;

	private bool tetherPlaced;

	public float deathVolume = 1f;

	private void Start()
	{
		deathEffect.SetActive(value: false);
		source = base.gameObject.AddComponent<AudioSource>();
		source.loop = false;
		source.spatialBlend = 1f;
	}

	private void Update()
	{
		if (!tetherPlaced)
		{
			PlaceTether();
		}
	}

	public void OnDie()
	{
		deathEffect.SetActive(value: true);
		GetComponent<AITarget>().OnDie();
		GetComponent<Collider>().enabled = false;
		source.PlayOneShot(deathClip, deathVolume);
	}

	private void PlaceTether()
	{
		TerrainManager terrain = TerrainManager.instance;
		IntVec3 pos = terrain.WorldSpaceToWorldVoxel(base.transform.parent.position);
		byte worldVoxel;
		while (true)
		{
			worldVoxel = terrain.GetWorldVoxel(pos);
			// Steps down while the voxel is 0, stopping at a non-zero voxel or at waterBlockLevel;
			// with a level of 10 and open voxels from y 15, the loop ends at y 10.
			if (worldVoxel == 0 && pos.y >= terrain.waterBlockLevel + 1)
			{
				pos.y--;
				continue;
			}
			break;
		}
		// Puts the parent at the voxel where the descent stopped.
		base.transform.parent.position = terrain.WorldVoxelToWorldSpace(pos);
		tetherPlaced = true;
	}
}
