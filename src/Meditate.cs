/*
 * Sits on a spirit tree and handles the meditation quest step. Start always moves the object onto
 * the centre of the tree's highest solid voxel layer. If the current quest is FIND_SPIRIT_TREE,
 * Start also begins a once-per-second horizontal proximity check. MeditateInVitasEnergy completes
 * the current quest, shows the earth effects and plays the meditation clip.
 */
using UnityEngine;
using System.Collections;
using radium;
using System.Collections.Generic;


public class Meditate : MonoBehaviour {

    //Assets
    public GameObject earthEffects;
    public AudioClip meditateClip;

    private AudioSource source;
    private QuestManager quests;
    private Vector2 origin;

    void Awake () {
        quests = QuestManager.instance;
        earthEffects.SetActive (false);
        source = SoundUtils.AddAudioSource(gameObject, true);
    }

    void Start(){
        if(quests.CurrentQuest() == Quest.FIND_SPIRIT_TREE){
            StartCoroutine(FindSpiritTree());
        }
        StartCoroutine(PlaceAtTopOfSpiritTree());
    }

    IEnumerator PlaceAtTopOfSpiritTree(){

        TerrainManager terrain = TerrainManager.instance;
        IntVec3 mid = terrain.WorldSpaceToWorldVoxel(transform.position);
        // Zeroing mid.y makes offset.y an absolute voxel height in the loops below.
        mid.y = 0;

        //find surface level of tree
        IntVec3 offset = IntVec3.Zero();
        // Scans downward from height 255 over a 41 by 41 square around the object and stops at the
        // first non-empty voxel, leaving offset.y on the highest solid layer.
        offset.y = 255;
        bool found = false;
        while(!found && offset.y >= 0){
            offset.x = -20;
            while(!found && offset.x <= 20){
                offset.z = -20;
                while(!found && offset.z <= 20){

                    if(terrain.GetWorldVoxel(mid + offset) != 0){
                        found = true;
                    }
                    else{
                        offset.z += 1;
                    }
                }
                if(!found){
                    offset.x += 1;
                }
            }
            if(!found){
                offset.y -= 1;
            }
        }

        //find center of solid voxels on top layer
        IntVec3 avg = IntVec3.Zero();
        int numSolidOnThisLayer = 0;
        offset.x = -20;
        while(offset.x <= 20){
            offset.z = -20;
            while(offset.z <= 20){
                if(terrain.GetWorldVoxel(mid + offset) != 0){
                    avg += offset;
                    numSolidOnThisLayer += 1;
                }
                offset.z += 1;
            }
            offset.x += 1;
        }

        avg = new IntVec3(avg.AsVector3()/(float)numSolidOnThisLayer);
        transform.position = terrain.WorldVoxelToWorldSpace(avg + mid);

        yield break;
    }

    IEnumerator FindSpiritTree(){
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
            float dist = (point - origin).magnitude;
            if(dist < 45f){
                quests.CompleteQuest(Quest.FIND_SPIRIT_TREE);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void MeditateInVitasEnergy(){

        // This completes whatever quest is current, not a fixed one.
        quests.CompleteQuest(quests.CurrentQuest());
        earthEffects.SetActive (true);
        source.PlayOneShot(meditateClip, 1f);
    }
}
