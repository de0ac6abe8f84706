/*
 * Keeps up to five bolt projectiles in slots above a home transform and sends them at targets one
 * at a time. Update follows home and, at most once per 2.5 seconds, starts an attack with the
 * first ready bolt. Bolts join through AddBolt and leave through RemoveBolt, and GetNumBolts lets
 * a caller cap how many exist.
 */
using UnityEngine;

public class BoltSlot {
	public Transform slotTransform;
	public BoltProjectile bolt;
}

public class BoltAI : MonoBehaviour {

	[HideInInspector]
	public Transform home;
	private BoltSlot[] boltSlots;
	private float timeSinceAttack;
	private float secondsPerAttack = 2.5f;

	[HideInInspector]
	public PotentialTarget currentTarget;
	[HideInInspector]
	public PotentialTarget targetToAttack;
	[HideInInspector]
	public VoxelMovement voxelMovement;
	[HideInInspector]
	public AIVision vision;

	public float damageAmount;

	void Awake() {

		// Five slots sit 2 units above the object in a plus shape: one in the centre and one step
		// along each horizontal axis.
		boltSlots = new BoltSlot[5];
		float offset = 2;
		Vector3[] boltOffsets = new[] {new Vector3(0, offset, 0), new Vector3(0, offset, -offset), new Vector3(0, offset, offset), 
			new Vector3(offset, offset, 0), new Vector3(-offset, offset, 0)};

		for(int i = 0; i < boltOffsets.Length; i++) {
			GameObject slot = new GameObject("boltSlot_" + i);
			slot.transform.parent = transform;
			slot.transform.localPosition = boltOffsets[i];

			boltSlots[i] = new BoltSlot();
			boltSlots[i].slotTransform = slot.transform;
		}

	}

	void Update() {

		if(home == null)
			return;

		transform.position = home.position;
		Attack();
	}

	void Attack() {

		timeSinceAttack += Time.deltaTime;
		if(timeSinceAttack < secondsPerAttack)
			return;

		for(int i = 0; i < boltSlots.Length; i++) {
			BoltProjectile bp = boltSlots[i].bolt;

			if(bp != null && !bp.attacking && bp.currentTarget != null) {
				bp.Attack();
				// The cooldown restarts only after a launch, so if no bolt is ready, the next
				// ready one fires at once.
				timeSinceAttack = 0f;
				break;
			}
		}


	}

	/// <summary>
	/// Fills the first empty slot and points the bolt's homeTransform at it. When all five are
	/// taken, only boltAI is set.
	/// </summary>
	public void AddBolt(BoltProjectile bolt) {
		for(int i = 0; i < boltSlots.Length; i++) {
			if(boltSlots[i].bolt == null) {
				boltSlots[i].bolt = bolt;
				bolt.homeTransform = boltSlots[i].slotTransform;
				break;
			}
		}
		bolt.boltAI = this;
	}

	public void RemoveBolt(BoltProjectile bolt) {
		for(int i = 0; i < boltSlots.Length; i++) {
			if(boltSlots[i].bolt == bolt) {
				boltSlots[i].bolt = null;
				break;
			}
		}
	}

	public bool HasActiveBolt() {
		for(int i = 0; i < boltSlots.Length; i++) {
			if(boltSlots[i].bolt != null) {
				return true;
			}
		}
		return false;
	}

	public int GetNumBolts() {
		int active = 0;
		for(int i = 0; i < boltSlots.Length; i++) {
			if(boltSlots[i].bolt != null) {
				active++;
			}
		}
		return active;
	}
}
