/*
 * Builds a demon portal site. Start begins an ambient loop and stamps a chain of voxel platforms
 * around the object's position, each at a random distance of 10 to 35 voxels and a rising height.
 * It spawns a wild skull on every sixth platform, then moves the portal onto the final large
 * platform. FindDemonPortal waits for the local player to exist, then checks once per second until
 * the player is within 45 horizontal units and completes FIND_DEMON_PORTAL. CloseDemonPortal plays
 * the closing clip, fades the loop out, hides the rings, sends TurnOff to children and, two
 * seconds later, completes both portal quests.
 */
using UnityEngine;
using System.Collections;

public class DemonPortal : MonoBehaviour {

    //Assets
    public TextAsset largePlatformAsset;
    public TextAsset medPlatformAsset;
    public TextAsset smallPlatformAsset;
    public GameObject rings;
    public GameObject wildSkullPrefab;

    //Audio
    public AudioClip closedClip;
    public AudioClip ambientLoop;
    private AudioLoopFader loopFader;
    private AudioSource source;

    private Vector2 origin;
    private TerrainManager terrain;

    void Start(){
        loopFader = SoundUtils.AddLoopFader(gameObject, ambientLoop, true, 4f, 4f);
        loopFader.play = true;
        source = SoundUtils.AddAudioSource(gameObject, true);
        terrain = TerrainManager.instance;

        BuildDemonPortal();
        StartCoroutine(FindDemonPortal());
    }

    void BuildDemonPortal(){

        // spread comes from the biome enum's integer value divided by 8. For example, biome value
        // 4 gives spread 0.5, randRange 2 + 3 = 5 and platformBaseCount 25 + 30 = 55.
        float spread = (int)(terrain.biome) / 8f;
        int randStep = 2;
        int randRange = 2 + (int)(6f*spread);
        int yStart = -2;

        int platformBaseCount = 25 + (int)(spread*60);
        Vector3[] voxelPoints = new Vector3[platformBaseCount];
        float maxAngle = 15f;

        float innerRadius = 10f;
        float outerRadius = 35f;

        //find platform to be used
        VoxelModel largePlatformModel = new VoxelModel(largePlatformAsset);
        VoxelModel medPlatformModel = new VoxelModel(medPlatformAsset);
        VoxelModel smallPlatformModel = new VoxelModel(smallPlatformAsset);

        //find center
        radium.IntVec3 midPoint = terrain.WorldSpaceToWorldVoxel(transform.position);

        // Spawned skulls are parented under the scene's root PREFABS object.
        Transform PREFABS = GameObject.Find("/PREFABS").transform;

        for(int i = 0; i < platformBaseCount; i++){

            //find angle
            float dist = Random.Range(innerRadius, outerRadius);
            float angle = ((float)i / platformBaseCount) * maxAngle;

            //translate to polar coordinates
            radium.IntVec3 placeVoxel = new radium.IntVec3(
                new Vector3{ x = dist * Mathf.Sin(angle), z = dist * Mathf.Cos(angle) }
            );

            // Integer Random.Range excludes its maximum, so the offset falls in
            // -randRange..randRange-1. With offset 0, platform i = 10 sits 18 voxels above the
            // midpoint (-2 + 10 * 2).
            int randOffset = Random.Range(-randRange, randRange);
            placeVoxel.y = yStart + i * randStep + randOffset;
            placeVoxel += midPoint;
            // The clamp is applied after the midpoint is added, so the chain levels off at height
            // 254 when it would go higher.
            placeVoxel.y = Mathf.Min(254, placeVoxel.y);
            voxelPoints[i] = terrain.WorldVoxelToWorldSpace(placeVoxel);

            //stamp it
            if(i == platformBaseCount - 1)
                largePlatformModel.StampVoxelsIntoTerrain(placeVoxel);
            else if(i % 4 == 0)
                smallPlatformModel.StampVoxelsIntoTerrain(placeVoxel);
            else
                medPlatformModel.StampVoxelsIntoTerrain(placeVoxel);

            // Skulls appear at i = 0, 6, 12 and so on, one unit above that platform's world
            // position.
            if(i % 6 == 0){
                GameObject obj = Instantiate(wildSkullPrefab, voxelPoints[i] + Vector3.up, Quaternion.identity) as GameObject;
                obj.SetActive(true);
                obj.transform.parent = PREFABS;
            }
        }

        transform.position = voxelPoints[voxelPoints.Length-1] + Vector3.up;
    }

    /// <summary>
    /// Returns a random horizontal offset whose length lies between minDist and maxDist. A square
    /// sample is clamped to maxDist, and anything shorter than minDist is scaled out to exactly
    /// minDist.
    /// </summary>
    Vector3 RandPointNearPoint(Vector3 point, float minDist, float maxDist){
        Vector3 offset;
        offset = new Vector3();
        offset.x = Random.Range(-maxDist, maxDist);
        offset.z = Random.Range(-maxDist, maxDist);
        offset = Vector3.ClampMagnitude(offset, maxDist);

        if(offset.magnitude < minDist){
            offset.Normalize();
            offset *= minDist;
        }

        return offset;
    }

    public void CloseDemonPortal(){
        StartCoroutine(ClosePortal());
    }

    IEnumerator ClosePortal(){
        source.PlayOneShot(closedClip, 1f);
        loopFader.play = false;
        rings.SetActive(false);
        BroadcastMessage("TurnOff");
        yield return new WaitForSeconds(2f);

        // Both quests are completed here, so closing the portal also counts as finding it if the
        // proximity check has not fired yet.
        QuestManager.instance.CompleteQuest(Quest.FIND_DEMON_PORTAL);
        QuestManager.instance.CompleteQuest(Quest.CLOSE_DEMON_PORTAL);
    }

    IEnumerator FindDemonPortal(){
        // Start has already run BuildDemonPortal before this coroutine starts, so origin is the
        // position on the final platform.
        origin = new Vector2(transform.position.x, transform.position.z);
        FPSPlayer player = null;
        while(player == null){
            player = LocalPlayerRegistry.instance.player;
            if(player == null){
                yield return null;
            }
            else{
                break;
            }
        }

        while(true){
            Vector2 point = new Vector2(player.transform.position.x, player.transform.position.z);
            // Distance is measured on the XZ plane only, so the player's height does not matter.
            float dist = (point - origin).magnitude;
            if(dist < 45f){
                QuestManager.instance.CompleteQuest(Quest.FIND_DEMON_PORTAL);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
