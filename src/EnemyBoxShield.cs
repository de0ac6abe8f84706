/*
 * A box shield that, while on, makes a Damageable invincible and disables an AI target. Update
 * eases the box's scale toward the target size.
 */
using UnityEngine;

public class EnemyBoxShield : MonoBehaviour {

	public bool on = false;
	public Damageable damageableToDefend;
	public AITarget targetToDisable;
	public GameObject childBox;

	public float size = 4.5f;
	
	float targetSize = 4.5f;
	float currentSize = 4.5f;
	
	void Awake() {
		TurnOff();
	}
	
	void Update() {
		BlendSizeToTargetSize();
	}
	
	void BlendSizeToTargetSize() {
		if (Mathf.Approximately(currentSize, targetSize)) {
			// At a rate of 10 per second, shrinking from 4.5 to 0.01 takes about 0.45 seconds, and
			// the box is then hidden.
			if (!on) childBox.SetActive(false);
			return;
		}
		
		currentSize = Mathf.MoveTowards(currentSize, targetSize, Time.deltaTime*10f);
		
		Vector3 scale = new Vector3(currentSize, currentSize, currentSize);
		transform.localScale = scale;
		
	}
	
	public void TurnOn() {
		on = true;
		childBox.SetActive(true);
		damageableToDefend.invincible = true;
		targetToDisable.targetActive = false;
		targetSize = size;
	}
	
	public void TurnOff() {
		on = false;
		damageableToDefend.invincible = false;
		// The target is re-enabled only if the defended object still has hit points.
		if (damageableToDefend.hitPoints > 0f) targetToDisable.targetActive = true;
		targetSize = 0.01f;
	}
}
