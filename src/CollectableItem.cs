/*
 * Makes a world item that the player can pick up or eat. CollectItem and ConsumeItem both start
 * the Collect coroutine, which first refuses if the matching inventory storage is full. It then
 * turns off physics, slides the item toward a point 1.5 units below the main camera over 0.25
 * seconds, and finally eats it, stores it or heals the player. Awake caches the camera, the
 * rigidbody's starting kinematic flag and an audio source, and ResetPoolState restores those
 * physics settings when the object is reused. ReturnToPool either hands the object to ObjectPool
 * or destroys it, depending on isPooled.
 */
using UnityEngine;
using System.Collections;

public class CollectableItem : MonoBehaviour {
    
    [Header("Which Item Is This?")]  
    public Collectables type;
    public int number = 1;

    [Header("Pooling")]    
    public bool isPooled;
    public PooledType poolType;

    public bool doTimeOut;
    public float timeOutTime = 60f;
    /// <summary>
    /// Seconds active since the last OnEnable; reset there so a reused pooled item gets a fresh
    /// timeout.
    /// </summary>
    private float timeActive;

    [Header("Collectable Behavior")]
    public bool animateTowardsPlayer = true;
    public bool destroyAfterCollected = true;
    public bool displayHudMessage = true;

    public float spawnVolume = 1f;
    public bool playSpawnClip = true;
    [Header("Audio")] 
    public AudioClip spawnClip;

    public float collectedVolume = 0.2f;
    public AudioClip collectedClip;
    public AudioClip consumedClip;

    private AudioSource source;

    private Transform camTransform;
    private Rigidbody body;
    /// <summary>
    /// The prefab's own kinematic flag, saved in Awake because Collect forces isKinematic to true
    /// and ResetPoolState must put the earlier value back.
    /// </summary>
    private bool isKinematic;

    void Awake(){
        // Only the transform is cached; Collect reads its position every frame, so the end point
        // follows the camera while the item is moving.
        camTransform = Camera.main.transform;

        body = GetComponent<Rigidbody>();
        if(body){
            body.maxDepenetrationVelocity = 0.1f;
            isKinematic = body.isKinematic;
        }

        source = SoundUtils.AddAudioSource(gameObject, true);
        // 0.5 mixes 2D and 3D playback, so spawn sounds keep some volume at a distance but still
        // have a position.
        source.spatialBlend = 0.5f;
    }

    void Update() {
        if(!doTimeOut)return;
            
        timeActive += Time.deltaTime;

        if(timeActive >= timeOutTime) {
            ReturnToPool();
        }
    }

    void OnEnable() {
        // The spawn clip stays silent for the first 15 seconds after a level load, so items
        // enabled while the level is being set up make no sound.
        if(playSpawnClip && spawnClip != null && Time.timeSinceLevelLoad > 15f)
            source.PlayOneShot(spawnClip, spawnVolume);

        timeActive = 0f;
    }

    public void CollectItem() {
        StartCoroutine(Collect(false));
    }

    public void ConsumeItem() {
        StartCoroutine(Collect(true));
    }

    private IEnumerator Collect(bool consume) {

        //behavior
        float blendTime = 0.25f;
        float timer = 0;

        //start/end pos
        Vector3 start = transform.position;

        //get references
        FPSPlayer player = LocalPlayerRegistry.instance.player;
        PlayerInventory inventory = LocalPlayerRegistry.instance.inventory;
        PlayerResource resource = inventory.GetResource(type);

        // Heal items are never stored, so they skip the storage check.
        if(type != Collectables.HEAL_SELF){
            bool storageFull = inventory.GetResourceFull(resource.type);
            // Picking up fails whenever storage is full. Eating fails only when both the stomach
            // and storage are full, because either one can still take the item.
            if((storageFull && !consume) || (consume && player.StomachFull() && storageFull)){
                HUDNotifications.instance.AddMessage("I can't carry anymore "+resource.label+"s", false);
                InteractableItem interactable = GetComponent<InteractableItem>();
                // Auto-interacting items are switched off for three seconds by
                // TemporarilyDisableInteractable. Manual ones only have triggered cleared, so a
                // later interaction can fire again.
                if(interactable.autoInteract){
                    StartCoroutine(TemporarilyDisableInteractable());
                }
                else{
                    interactable.triggered = false;
                }
                yield break;
            } 
        }
           
        //disable collisions
        Rigidbody body = GetComponent<Rigidbody>();
        // Without this, physics would fight the position written each frame by the loop below.
        if(body != null){
            body.detectCollisions = false;
            body.isKinematic = true;
        }

        //animate towards player perspective
        while(true){

            timer += Time.deltaTime;
            // With blendTime 0.25 and 60 fps frames of about 0.0167 s, t reaches 1 on about the
            // 15th frame. Vector3.Lerp clamps t to 0..1, so the item never overshoots the end
            // point.
            float t = timer / blendTime;

            //find position
            Vector3 end = camTransform.position;
            end.y -= 1.5f;

            //lerp there
            transform.position = Vector3.Lerp(start, end, t);

            //economy is collect, consumable is eat
            if(t >= 1){

                bool consumed = false;
                if(consume && resource.consumable){
                    // EatItem's result decides the path: if it returns false, the item falls
                    // through to being stored.
                    consumed = player.EatItem(resource);
                }

                // A ConsumeItem call on a non-consumable resource also lands here, adding number
                // units to the inventory.
                if(!consumed && (type != Collectables.HEAL_SELF)){
                    inventory.GainResource(type, number);
                    string hudMessage = "+"+number.ToString()+" "+inventory.GetLabel(type);
                    if(displayHudMessage) 
                        HUDNotifications.instance.AddMessagePlayClipNow(hudMessage, resource.icon, collectedClip, collectedVolume);
                }

                if(type == Collectables.HEAL_SELF){
                    // Heal items restore a fixed 25 health; the number field does not change the
                    // amount.
                    player.HealPlayer(25);
                    HUDNotifications.instance.AddMessage("+25 Health", true);
                }

                //recycle object (or destroy it if mono)
                if(destroyAfterCollected){
                    // When destroyAfterCollected is false, the object stays where the animation
                    // ended.
                    ReturnToPool();
                }

                yield break;
            }

            yield return null;
        }
    }

    IEnumerator TemporarilyDisableInteractable(){
        InteractableItem interactable = GetComponent<InteractableItem>();
        interactable.enabled = false;
        yield return new WaitForSeconds(3f);
        interactable.enabled = true;
        interactable.ResetPoolState();
    }

    void ReturnToPool() {
        if(isPooled)
            ObjectPool.instance.AddObjectToPool(poolType, gameObject);
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Puts a reused item back into its spawned state: the interactable is on again, collisions are
    /// on, and the kinematic flag from Awake is restored.
    /// </summary>
    public void ResetPoolState() {

        playSpawnClip = true;

        //reset interactable
        InteractableItem interactable = GetComponent<InteractableItem>();
        interactable.enabled = true;

        //reset rigidbody if it has one (items spawn on ground)
        Rigidbody body = GetComponent<Rigidbody>();
        if(body != null){
            body.detectCollisions = true;
            body.isKinematic = isKinematic;
            body.maxDepenetrationVelocity = 0.1f;
        }
    }

    public void Init(Collectables inType, int amount, Vector3 impulse) {
        type = inType;
        number = amount;

        if(body) {
            // The impulse is written straight into velocity rather than added as a force. It only
            // applies if Awake found a rigidbody.
            body.velocity = impulse;
        }
    }

}
