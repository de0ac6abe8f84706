/*
 * Spawns objectToPlace at a landmark's voxel location once the current biome is initialized, then
 * destroys itself. Update calls Initialized every frame until it succeeds. If the biome has no
 * such landmark, the seeder removes itself without spawning anything.
 */
using UnityEngine;

public class LandmarkSeeder : MonoBehaviour {

    public GameObject objectToPlace;
    public VoxelLandmark landmark;
    public int keyPointIndex;
    public bool waitTillFinalized = true;
    public bool offsetWithKeyPoint = true;
    public Vector3 nudgeOffset;

    private bool initialized;
    private TerrainManager terrain;
    private Transform PREFABS;

    void Start () {
        terrain = TerrainManager.instance;
        PREFABS = GameObject.Find("/PREFABS").transform;
    }

    bool Initialized(){

        if(!initialized && terrain.currentBiome.initialized){
            terrain = TerrainManager.instance;
            LandmarkVoxelAssetSet landmarkAssets = terrain.currentBiome.assets.GetLandmark(landmark);

            if(landmarkAssets == null){
                Destroy(gameObject);
                return false;
            }

            // With waitTillFinalized set, polling continues until the landmark's location is
            // final, so the object is not placed at a provisional spot.
            if(waitTillFinalized && !landmarkAssets.locationFinalized){
                return false;
            }

            initialized = true;

            radium.IntVec3 pos = landmarkAssets.location;
            if(offsetWithKeyPoint){
                // keyPointIndex must be a valid index into the asset's keyPoints when
                // offsetWithKeyPoint is set.
                pos = pos + landmarkAssets.asset.keyPoints[keyPointIndex];
            }
            // nudgeOffset is added in world units, after the voxel-to-world conversion.
            Vector3 place = terrain.WorldVoxelToWorldSpace(pos) + nudgeOffset;

            //instantiate and parent it to PREFABS
            var go_0 = Instantiate(objectToPlace, place, Quaternion.identity) as GameObject;
            go_0.transform.parent = PREFABS;
            go_0.SetActive(true);

            //kill it
            Destroy(gameObject);
            return true;
        }

        return false;
    }

    void Update () {
        if(!Initialized()){
            return;
        }
    }
}
