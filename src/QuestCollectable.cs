/*
 * Links a quest item to its quest steps. Start records a static instance, builds the Player layer
 * mask and, for SILKEN_WEB only, sinks the item and spawns a warden above it. A sphere check every
 * 3.5 seconds completes the type's FIND quest once the player comes within 45 units. CollectItem
 * hands the pickup to CollectableItem and completes the type's GET quest.
 */
using UnityEngine;
using System.Collections;

public class QuestCollectable : MonoBehaviour {

    public static QuestCollectable instance;

    public enum QuestCollectables{
        SILKEN_WEB,
        HORIKS_CROWN,
        PUTRID_BILE,
        GOLDEN_SHACKLES
    }

    public QuestCollectables collectableType;

    [Header("Prefab Seeds")]
    public GameObject wardenPrefab;

    private LayerMask playerMask;

    void Start () {
        // Each instance overwrites this in Start, so the last one to start is the one that is
        // kept.
        instance = this;
        // A single-bit mask for the Player layer, so CheckSphere only reports colliders on that
        // layer.
        playerMask = 1 << LayerMask.NameToLayer("Player");

        switch(collectableType){
            case QuestCollectables.SILKEN_WEB:
                transform.position = transform.position + new Vector3(0f, -0.375f,0f);
                Vector3 wardenPos = transform.position;
                wardenPos.y += 4f;
                Instantiate(wardenPrefab, wardenPos, Quaternion.identity);
                break;

            case QuestCollectables.HORIKS_CROWN:
                break;

            case QuestCollectables.PUTRID_BILE:
                break;

            case QuestCollectables.GOLDEN_SHACKLES:
                break;
        }

        StartCoroutine(CheckPlayerNearby());
    }

    IEnumerator CheckPlayerNearby(){
        while(true){

            // Unlike the horizontal checks elsewhere, this sphere is 3D, so height counts toward
            // the 45 units.
            if(Physics.CheckSphere(transform.position, 45.0f, playerMask)){
                PlayerDetectedNearItem();
                yield break;
            }

            yield return new WaitForSeconds(3.5f);
        }
    }

    public void PlayerDetectedNearItem(){
        switch(collectableType){
            case QuestCollectables.SILKEN_WEB:
                QuestManager.instance.CompleteQuest(Quest.FIND_DARK_TEMPLE);
                break;

            case QuestCollectables.HORIKS_CROWN:
                QuestManager.instance.CompleteQuest(Quest.FIND_HORIKS_TOMB);
                break;

            case QuestCollectables.PUTRID_BILE:
                QuestManager.instance.CompleteQuest(Quest.FIND_MOTTLED_SLAG);
                break;

            case QuestCollectables.GOLDEN_SHACKLES:
                QuestManager.instance.CompleteQuest(Quest.FIND_PAZUZU_TREEHOUSE);
                break;
        }
    }

    public void CollectItem(){

        // The pickup animation runs as a coroutine, so the quest below completes right away,
        // before the item reaches the player.
        gameObject.GetComponent<CollectableItem>().CollectItem();

        switch(collectableType){
            case QuestCollectables.SILKEN_WEB:
                QuestManager.instance.CompleteQuest(Quest.GET_SILK_WEB);
                break;

            case QuestCollectables.HORIKS_CROWN:
                QuestManager.instance.CompleteQuest(Quest.GET_HORIKS_CROWN);
                break;

            case QuestCollectables.PUTRID_BILE:
                QuestManager.instance.CompleteQuest(Quest.GET_PUTRID_BILE);
                break;

            case QuestCollectables.GOLDEN_SHACKLES:
                QuestManager.instance.CompleteQuest(Quest.GET_GOLDEN_SHACKLES);
                break;
        }

    }
}
