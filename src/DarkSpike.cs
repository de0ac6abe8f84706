/*
 * A single ceiling spike that, once Attack is called, drops straight down to just above the first
 * solid voxel below its home location. After landing it plays impact and explosion effects and
 * then deactivates itself. The spawner sets homeLocation and reads attacked and damageable.
 * attacked turns true at the start of the drop, and the spawner skips spikes with that flag, so
 * each spike drops once. Start picks a random mesh and creates the audio source.
 */
using UnityEngine;
using System.Collections;
using radium;

public class DarkSpike : MonoBehaviour
{
    public IntVec3 homeLocation;

    public Damageable damageable;

    public Light spikeLight;
    public GameObject trail;
    public GameObject explosion;

    public bool attacked;

    public Mesh[] meshes;

    [Header("Audio")]
    public AudioClip spikeDisturbedClip;
    public AudioClip spikeImpactClip;
    public AudioClip spikeExplodeClip;
    private AudioSource source;

    private TerrainManager terrain;

    private float spikeDisturbedVol = 1.5f;
    private float spikeImpactVol = 1.5f;
    private float spikeExplodeVol = 1.5f;

    void Awake()
    {
        terrain = TerrainManager.instance;
    }

    void Start()
    {
        GetComponent<MeshFilter>().mesh = meshes[Random.Range(0, meshes.Length)];

        source = SoundUtils.AddAudioSource(gameObject,true);
        source.maxDistance = 55f;

        trail.SetActive(false);
        explosion.SetActive(false);
    }

    public void Attack()
    {
        StartCoroutine(SpikeAttack());
    }

    private IEnumerator SpikeAttack()
    {
        attacked = true;
        trail.SetActive(true);

        source.pitch = Random.Range(0.5f, 2.0f);
        source.PlayOneShot(spikeDisturbedClip, spikeDisturbedVol);

        // Scans downward from the voxel under home; a nonzero voxel counts as solid, and the scan
        // stops at y 0 if none is found.
        IntVec3 loc = homeLocation;
        loc.y--;
        while(loc.y > 0)
        {
            int voxel = terrain.GetWorldVoxel(loc);
            if(voxel != 0)
            {
                break;
            }
            loc.y--;
        }
        // The drop ends two voxels above the solid one; for example, solid ground at y 12 gives an
        // end at y 14.
        loc.y += 2;
        Vector3 endPoint = terrain.WorldVoxelToWorldSpace(loc);
        // Keeps the current x and z so the drop is purely vertical.
        endPoint.x = transform.position.x;
        endPoint.z = transform.position.z;
        float bashSpeed = 25f;
        // The duration comes from distance and speed: a 10-unit drop at 25 takes 0.4 seconds. The
        // loop ends by elapsed time, and MoveTowards never overshoots endPoint.
        float timeToBash = (endPoint - transform.position).magnitude / bashSpeed;

        float timeBashing = 0f;
        while (true)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPoint, Time.deltaTime * bashSpeed);
            timeBashing += Time.deltaTime;

            if (timeBashing >= timeToBash)
                break;

            yield return null;
        }

        source.pitch = Random.Range(0.5f, 2.0f);
        source.PlayOneShot(spikeImpactClip, spikeImpactVol);
        // bash complete with blocks
        yield return new WaitForSeconds(0.5f);
        trail.SetActive(false);

        source.pitch = Random.Range(0.5f, 2.0f);
        source.PlayOneShot(spikeExplodeClip, spikeExplodeVol);
        // Hides the mesh and light while the explosion plays for 3 seconds, then deactivates the
        // whole object.
        transform.GetComponent<MeshRenderer>().enabled = false;
        spikeLight.enabled = false;
        explosion.SetActive(true);
        yield return new WaitForSeconds(3f);
        transform.gameObject.SetActive(false);

        yield break;
    }
}
