/*
 * Lowers the altar and spawns three seeders at start. Restoring it switches the gem to its active
 * look and, after 2.5 seconds, bobs and spins the clasp every frame. The static instance points to
 * the last altar started.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class TempleAltar : MonoBehaviour {
	public static TempleAltar instance;

	[Header("Gem Materials")]
	public GameObject gem;
	public GameObject gemEffects;
	public MeshRenderer gemRenderer;
	public Material activeMat;
	public Transform clasp;
	public Animator animator;
	bool doAnimate;

	[Header("Clasp Anim")]
	public float claspRotSpeed = 20f;
	public float claspBobFreq = 2f;
	public float claspBobMag = 2f;
	float animTime;

	[Header("Seeds")]
	public GameObject shamanSeeder;
	bool altarRestored;
	FPSPlayer player;

	Vector3 origClaspPos;

	void Start() {
		instance = this;
		// Captured before any animation, so the bob oscillates around the clasp's resting local
		// position.
		origClaspPos = clasp.localPosition;
		this.transform.position = this.transform.position + new Vector3(0, -0.375f, 0);
		for(int i = 0; i < 3; i++)
			Instantiate(shamanSeeder, this.transform.position, Quaternion.identity);

	}

	void Update() {
		if(altarRestored && doAnimate) {
			animTime += Time.deltaTime;
			// With the defaults, the clasp swings 2 units up and down over about 3.14 seconds (2π
			// / 2) and turns 20 degrees per second.
			float y = Mathf.Sin(animTime * claspBobFreq) * claspBobMag;
			clasp.localPosition = origClaspPos + new Vector3(0, y, 0);
			clasp.Rotate(Vector3.up, claspRotSpeed * Time.deltaTime);
		}

	}

	public void RestoreAltar() {
		// Already restored.
		if(altarRestored)
			return;

		bool enoughSpiritDust = true;

		if(!enoughSpiritDust) {
			HUDNotifications.instance.AddMessage("Not Enough Spirit Dust", false);
			return;
		}
	
		altarRestored = true;
		QuestManager.instance.CompleteQuest(Quest.FIND_DARK_TEMPLE);

		animator.SetTrigger("clamp");
		gemRenderer.material = activeMat;
		gemEffects.SetActive(true);
		// doAnimate stays false for 2.5 seconds after the clamp trigger, so the clasp holds still
		// until then.
		StartCoroutine("AltarRestored");

	}


	IEnumerator AltarRestored() {

		yield return new WaitForSeconds(2.5f);

		doAnimate = true;

		yield break;
	}

}
