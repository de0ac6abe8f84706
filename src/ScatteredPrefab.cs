using UnityEngine;
using radium;

/// <summary>
/// Keeps the object registered with the terrain chunk under prefabRoot and matches its active state
/// to that chunk's renderPrefabs.
/// </summary>
public class ScatteredPrefab : MonoBehaviour
{
	[Header("Update Parent Chunk When Moved")]
	public bool prefabCanMove;

    [Header("Prefab Origin (this.transform if null)")]
    public Transform prefabRoot;            // often the prefab this is a child of, if this is a script for scattering the prefab

    // debug
    [Header("Parent Chunk")]
	public IntVec3 parentChunkCoord;				// chunk coord
	float timeSinceUpdate;							// update parent chunk every so often
	float secondsPerUpdate = 10.0f;					// costly, so only do every N seconds
	TerrainChunk parentChunk;						// chunk we live in
	TerrainManager terrain;

	void Awake()
	{
		terrain = TerrainManager.instance;
        if (prefabRoot == null)
        {
            prefabRoot = transform;
        }
    }

    void OnEnable()
    {
		UpdateParentChunk ();
		if (parentChunk != null)
		{
			gameObject.SetActive (parentChunk.renderPrefabs);
		}

		// A random starting phase spreads the periodic chunk checks of many prefabs across frames.
		timeSinceUpdate = Random.Range (0, secondsPerUpdate);
    }

	void OnDestroy()
	{
		DeregisterFromChunk ();
    }

	void Update()
	{
		// Static prefabs only register once, in OnEnable.
		if (!prefabCanMove)
			return;

		timeSinceUpdate += Time.deltaTime;
		if (timeSinceUpdate > secondsPerUpdate)
		{
			UpdateParentChunk ();
		}
	}

    void UpdateParentChunk()
    {
		timeSinceUpdate = 0.0f;
        var coord = terrain.WorldSpaceToChunkCoord (prefabRoot.position);
		// A null chunk is retried each time, so a prefab spawned before its chunk became active
		// registers once the chunk appears.
		if (parentChunkCoord != coord || parentChunk == null)
		{
			parentChunkCoord = coord;
            // Leaves the old chunk first so a prefab is never held by two chunks. parentChunk is
            // then overwritten by TryGetValue, which sets it to null on a miss.
            DeregisterFromChunk();
            if (terrain.chunks_active.TryGetValue(coord, out parentChunk))
            {
                parentChunk.scatteredPrefabs.Add(this);
            }
		}

        if (parentChunk != null)
        {
            gameObject.SetActive(parentChunk.renderPrefabs);
        }
    }

	void DeregisterFromChunk()
	{
		if (parentChunk != null)
		{
            parentChunk.RemovePrefab(this);
		}
	}

    // find from a child transform
    static public ScatteredPrefab FindScatteredPrefab(Transform transform)
    {
        // The search starts at the parent, so a component on the given transform itself is
        // ignored.
        for (var p = transform.parent; p != null; p = p.parent)
        {
            var sp = p.gameObject.GetComponent<ScatteredPrefab>();
            if (sp != null)
                return sp;
        }

        return null;
    }
}
