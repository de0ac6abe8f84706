/*
 * Drives the in-game HUD for one player, reachable through the static instance set in Awake.
 * Nothing updates until AssignPlayerToHUD supplies the player. From then on Update refreshes, each
 * frame and in a fixed order, the health numeral, resource bars, stomach display, passive effect
 * icons, drowning bubbles, enemy health bar, and pain and low-health overlays. Start caches the
 * target bar's original size and adds the looping low-health sound. deadForAWhile, which
 * DeathScreen sets twelve seconds into its fade, keeps that loop silent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArgonHUD : MonoBehaviour
{

	// ** PRIVATE FIELDS
	private Color bludgeonPainColor = new Color(1f,0f,0f, 0.7f);
	private Color firePainColor = new Color(1f,0.5f,0, 0.7f);
	private Color energyPainColor = new Color(1f, 0f, 0.3f, 0.7f);
	private Color acidPainColor = new Color(0f, 1f, 0.1f, 0.7f);

	// ** PUBLIC FIELDS
	[HideInInspector]
	public bool deadForAWhile = false;

	// ** PUBLIC REFERENCES
	[Header("Player Health")]
	public FPSPlayer player;
	public AnimatedNumerals healthNumber;
	public Image healthHeart;
	public Sprite redHeart;
	public Sprite greyHeart;
	public GameObject brokenHeart;
	/// <summary>
	/// Rounded-up hit points last sent to healthNumber, so its target only changes when that whole
	/// number changes.
	/// </summary>
	private int lastHitPoints;

	[Header("Player Resource Bars")]
	public HUDBar manaBar;
	public HUDBar manaMaxBar;
	public HUDBar adamantBar;
	public HUDBar adamantMaxBar;
	public HUDBar flamestoneBar;
	public HUDBar flamestoneMaxBar;

	[Header("Hunger")]
	public RectTransform stomach;
	public Image stomachImage;
	public Image stomachTimer;
	public Image backupStomachImage;

	[Header("Passive Effects")]
	public Image[] passiveEffectImages;

	[Header("Current Spell")]
	public Image currentSpellImage;

	[Header("Target Health Bar")]
	public GameObject targetHealthBarBg;
	public GameObject targetHealthBar;
	[HideInInspector]
	public AITarget currentTarget;
	private RectTransform tgtHealthBarRectTrans;
	private RectTransform tgtHealthBarBgRectTrans;
	private Vector2 tgtHealthBarSizeOrig;
	private Vector2 tgtHealthBarSize;

	[Header("Drowning")]
	bool wasDrowning;
	public GameObject bubbles;
	public GameObject[] bubbleList;
	private FPSMovement fpsMovement;

	private PlayerAudio playerAudio;

	public GameObject hudPanel;

	private PlayerInventory inventory;

	public static ArgonHUD instance;

	// **** PAIN ****
	[Header("Pain")]
	public Image painImage;
	public CanvasGroup painFadeObj;
	public CanvasGroup lowHealthFadeObj;
	public AudioClip lowHealthClip;
	public RectTransform heartIcon;
	private AudioLoopFader lowHealthFader;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{

		playerAudio = PlayerAudio.instance;
		tgtHealthBarSizeOrig = new Vector2();
		tgtHealthBarSize = new Vector2();
		tgtHealthBarBgRectTrans = targetHealthBarBg.GetComponent<RectTransform>();
		tgtHealthBarRectTrans = targetHealthBar.GetComponent<RectTransform>();
		// Full width of the target health bar, kept so each frame's width is scaled from it rather
		// than from the last scaled width.
		tgtHealthBarSizeOrig = tgtHealthBarRectTrans.sizeDelta;

		lowHealthFader = SoundUtils.AddLoopFader(gameObject, lowHealthClip, false, 1f, 5f);
		lowHealthFader.maxVolume = 1.5f;

	}

	/// <summary>
	/// Must run before the HUD shows anything, since Update returns while player is null; it caches
	/// the movement and inventory components the update methods read.
	/// </summary>
	public void AssignPlayerToHUD(FPSPlayer spawnedPlayer)
	{

		player = spawnedPlayer;
		fpsMovement = player.fpsMovement;
		inventory = player.GetComponent<PlayerInventory>();

		lastHitPoints = Mathf.CeilToInt(player.damageable.hitPoints);
		// SetValue and targetValue get the same number, so the numeral starts at the spawn health
		// instead of counting up to it.
		healthNumber.SetValue(lastHitPoints);
		healthNumber.targetValue = Mathf.CeilToInt(player.damageable.hitPoints);

		// HUDBar is a struct, so Init and Update are called on these fields directly; a copy in a
		// local variable would keep its own cached size and scale.
		manaBar.Init(player.GetMana(), inventory.GetResourceMax(Collectables.MANA));
		manaMaxBar.Init(inventory.GetResourceAmount(Collectables.MANA), inventory.GetResourceMax(Collectables.MANA));
		adamantBar.Init(inventory.GetResourceAmount(Collectables.ADAMANT), inventory.GetResourceMax(Collectables.ADAMANT));
		adamantMaxBar.Init(inventory.GetResourceAmount(Collectables.ADAMANT), inventory.GetResourceMax(Collectables.ADAMANT));
		flamestoneBar.Init(inventory.GetResourceAmount(Collectables.FLAMESTONE), inventory.GetResourceMax(Collectables.FLAMESTONE));
		flamestoneMaxBar.Init(inventory.GetResourceAmount(Collectables.FLAMESTONE), inventory.GetResourceMax(Collectables.FLAMESTONE));

	}

	// Update is called once per frame
	void Update ()
	{
		if (player == null)
		{
			return;
		}

		UpdateHealthBar();
		UpdateHUDBars();
		UpdateHunger();
		UpdatePassiveEffects();
		UpdateAirBubbles();
		UpdateTargetHealthBar();
		UpdatePainScreen();

	}

	/// <summary>
	/// The bubbles container is hidden first every frame and shown again only while the player is
	/// drowning.
	/// </summary>
	void UpdateAirBubbles()
	{

		bubbles.SetActive(false);
		float percent = fpsMovement.UnderwaterPercentTillDamaged();
		// Any fraction of the underwater allowance above 0.01 counts as drowning.
		bool isDrowning = percent > 0.01f;

		// On the frame drowning starts, every bubble is restored, so a new dive shows a full row.
		if (isDrowning && !wasDrowning)
		{
			for (int x = 0; x < bubbleList.Length; x++)
			{
				bubbleList[x].SetActive(true);
			}
			wasDrowning = true;
		}


		if (isDrowning)
		{
			bubbles.SetActive(true);

			for (int x = 0; x < bubbleList.Length; x++)
			{

				// Bubble x pops once x / count is below the drowned fraction. With 5 bubbles and
				// 0.45, bubbles 0, 1 and 2 (0, 0.2, 0.4) are gone and 3 and 4 remain.
				float p = (float)x / bubbleList.Length;
				bool popping = (p < percent);

				// The sound plays only on the frame a still-visible bubble pops, not on every
				// frame it stays hidden.
				if (popping && bubbleList[x].activeSelf)
				{
					playerAudio.PlayBubbleSound(percent);
				}

				bubbleList[x].SetActive(!popping);

			}


		}
		else
		{
			wasDrowning = false;
		}

	}







	void UpdatePainScreen()
	{
		painFadeObj.alpha = player.painAmount;
		// Damage types without a case leave the tint from the last matching one.
		switch (player.painType)
		{
		case DamageType.FIRE:
			painImage.color = firePainColor;
			break;
		case DamageType.BLUDGEON:
			painImage.color = bludgeonPainColor;
			break;
		case DamageType.ACID:
			painImage.color = acidPainColor;
			break;
		case DamageType.ENERGY:
			painImage.color = energyPainColor;
			break;
		}

		// The cast truncates, so 25.9 hit points count as 25 here, while the numeral, which rounds
		// up, shows 26.
		int health = (int)player.damageable.hitPoints;

		lowHealthFader.play = health <= 25 && !deadForAWhile;

		// Overlay strength steps: full at 10 or less, half at 11 to 25, and off above 25; the loop
		// sound follows the 25 line.
		if (health <= 10)
		{
			lowHealthFadeObj.alpha = 1;
		}
		else if (health <= 25)
		{
			lowHealthFadeObj.alpha = 0.5f;
		}
		else
		{
			lowHealthFadeObj.alpha = 0;
		}


		float baseScale = 0.83f;
		// Pulse of up to 10% above the 0.83 base, repeating about every 0.79 seconds (pi / 4). It
		// runs on unscaled time so it keeps beating when time is scaled, and is used only below 15
		// hit points.
		float s = (1 + Mathf.Abs(Mathf.Sin(Time.unscaledTime * 4f) * 0.1f)) * baseScale;
		heartIcon.localScale = (health >= 15) ? (Vector3.one * baseScale) : new Vector3(s, s, s);

    }

	void UpdateHealthBar()
	{
		int health = Mathf.CeilToInt(player.damageable.hitPoints);
		if (lastHitPoints != health)
		{
			healthNumber.targetValue = health;
			lastHitPoints = health;
		}
		// The broken heart shows whenever the player holds no NIGHTMARE resource.
		brokenHeart.SetActive(player.inventory.GetResourceAmount(Collectables.NIGHTMARE) <= 0);

    }

	void UpdateHUDBars()
	{

		manaBar.Update(player.GetMana());
		manaMaxBar.Update(inventory.GetResourceAmount(Collectables.MANA));

		adamantBar.Update(player.GetAdamant());
		adamantMaxBar.Update(inventory.GetResourceAmount(Collectables.ADAMANT));

		flamestoneBar.Update(player.GetFlamestone());
		flamestoneMaxBar.Update(inventory.GetResourceAmount(Collectables.FLAMESTONE));

	}

	void UpdateTargetHealthBar()
	{

		if (currentTarget == null)
		{
			targetHealthBarBg.SetActive(false);
			return;
		}
		else
		{
			targetHealthBarBg.SetActive(true);

			Vector3 targetPos = currentTarget.targetTransform.position;
			targetPos.y += 2f;
			// Viewport point two world units above the target; the z depth is dropped in the
			// Vector2 conversion.
			Vector2 viewPos = Camera.main.WorldToViewportPoint(targetPos);

			// Equal min and max anchors pin the background to that screen point, whatever the
			// canvas size.
			tgtHealthBarBgRectTrans.anchorMin = viewPos;
			tgtHealthBarBgRectTrans.anchorMax = viewPos;

			// Width is the remaining health fraction of the original width: 30 of 120 hit points
			// gives a bar a quarter as wide.
			float hp = currentTarget.damageable.hitPoints / currentTarget.damageable.maxHitPoints;
			tgtHealthBarSize = tgtHealthBarSizeOrig;
			tgtHealthBarSize.x = hp * tgtHealthBarSizeOrig.x;

			tgtHealthBarRectTrans.sizeDelta = tgtHealthBarSize;

		}

	}

	void UpdateHunger()
	{

		if (player.backupItem != null)
		{
			backupStomachImage.enabled = true;
			backupStomachImage.sprite = player.backupItem.icon;
		}
		else
		{
			backupStomachImage.enabled = false;
		}

		float baseScale = 2.543047f;

		// amountLeft also drives the timer's fill, which Image clamps to 0..1.
		if (player.stomach.amountLeft > 0f)
		{

			stomachImage.enabled = true;
			stomachImage.sprite = player.stomach.item.icon;
			stomachTimer.fillAmount = player.stomach.amountLeft;
			stomach.localScale = Vector3.one * baseScale;

			healthHeart.sprite = redHeart;
		}
		else
		{

			healthHeart.sprite = greyHeart;

			stomachImage.enabled = false;

			// Same pulse as the low-health heart, around the stomach's larger base scale, while
			// the stomach is empty and the heart is grey.
			float s = (1 + Mathf.Abs(Mathf.Sin(Time.unscaledTime * 4f) * 0.1f)) * baseScale;
			stomach.localScale = new Vector3(s, s, s);
			stomachTimer.fillAmount = 0;
		}

	}

	void UpdatePassiveEffects()
	{

		// Every icon is hidden first; only effects whose collectable is still held are re-enabled
		// below.
		for (int x=0; x < passiveEffectImages.Length; x++)
		{
			passiveEffectImages[x].enabled = false;
		}

		// Whole seconds mod 5: during seconds 3 and 4 of each five, negative effects rock up to 15
		// degrees either way.
		float waverMod = (int)Time.time % 5;
		Vector3 angle = Vector3.zero;
		if (waverMod >= 3)
		{
			angle = new Vector3(0, 0, Mathf.Sin(Time.time * 30f) * 15f);
		}
			 
		int index = 0;
		for (int x=0; x < player.passiveEffects.effects.Count; x++)
		{
			// At most eight icons are filled. index advances only for shown effects, so icons pack
			// from the first slot without gaps.
			if (index >= 8)
			{
				return;
			}

			if (player.passiveEffects.effects[x].isNegative)
			{
				// The angle is written before the held check, so a skipped effect's rotation is
				// overwritten by the next effect placed in that slot.
				passiveEffectImages[index].rectTransform.localEulerAngles = angle;
			}
			else
			{
				passiveEffectImages[index].rectTransform.localEulerAngles = Vector3.zero;
			}

			if (player.inventory.GetResourceAmount(player.passiveEffects.effects[x].collectableType) > 0)
			{
				passiveEffectImages[index].enabled = true;
				passiveEffectImages[index].sprite = player.inventory.GetResource(player.passiveEffects.effects[x].collectableType).icon;
				index++;
			}

		}

	}

}
