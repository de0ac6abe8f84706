using UnityEngine;
using System.Collections;

/// <summary>
/// A block thrown from destroyed terrain: it shows its voxel's material, gets its push when it
/// comes alive, and goes back to the pool after lifeTime seconds.
/// </summary>
public class TerrainDebris : MonoBehaviour
{
    public float lifeTime = 3f;
    public AudioClip spawnClip;
    [HideInInspector]
    public bool playSpawnClip = true;
    [HideInInspector]
    public byte material;

    Vector3 impulse;
    // called while the debris is still inactive; the push is given in OnEnable
    public void SetMaterialAndImpulse(byte mat, Vector3 in_impulse)
    {
        material = mat;
        impulse = in_impulse;
        Renderer rend = GetComponentInChildren<Renderer>(true);
        if (rend != null)
        {
            rend.material.SetTextureOffset("_MainTex", UVData.uv_offsets_per_mat[mat]);
        }
    }

    void OnEnable()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        AudioSource source = GetComponent<AudioSource>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.AddForce(impulse, ForceMode.Impulse);
        }
        if (playSpawnClip && source != null && spawnClip != null)
        {
            source.PlayOneShot(spawnClip);
        }
        StartCoroutine(ReturnToPool());
    }

    IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(lifeTime);
        playSpawnClip = true;
        impulse = Vector3.zero;
        ObjectPool.instance.AddObjectToPool(PooledType.TERRAIN_DEBRIS, gameObject);
    }
}
