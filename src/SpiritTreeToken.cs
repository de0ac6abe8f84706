/*
 * Runs the spirit tree token. Start sinks it 0.375 units and spawns a warden 4 units above.
 * PlayerDetectedNearToken completes FIND_DARK_TEMPLE. ShatterToken completes GET_SILK_WEB, lets
 * the tree token fall, and tears the object down in two-second stages.
 */
using UnityEngine;
using System.Collections;

public class SpiritTreeToken : MonoBehaviour {

    public static SpiritTreeToken instance;

    [Header("Token Parts")]
    public ProceduralAnim animComp;
    public GameObject tokenShield;
    public GameObject treeToken;

    [Header("Warden Seed")]
    public GameObject wardenPrefab;

    void Start(){
        instance = this;
        transform.position = transform.position + new Vector3(0f, -0.375f,0f);
        Vector3 wardenPos = transform.position;
        wardenPos.y += 4f;
        Instantiate(wardenPrefab, wardenPos, Quaternion.identity);
    }

    public void PlayerDetectedNearToken(){
        QuestManager.instance.CompleteQuest(Quest.FIND_DARK_TEMPLE);
    }

    public void ShatterToken(){
        StartCoroutine(DestroyToken());
    }

    IEnumerator DestroyToken(){

        QuestManager.instance.CompleteQuest(Quest.GET_SILK_WEB);
        animComp.enabled = false;

        Rigidbody treeBody = treeToken.GetComponent<Rigidbody>();
        // Turning off kinematic and turning on gravity lets the token drop once the animation
        // stops.
        treeBody.isKinematic = false;
        treeBody.useGravity = true;

        tokenShield.SetActive(false);
        yield return new WaitForSeconds(2f);

        gameObject.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(2f);

        // This removes the parent, so the whole hierarchy goes, and this object must have a
        // parent.
        Destroy(gameObject.transform.parent.gameObject);
    }
}
