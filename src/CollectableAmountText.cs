/*
 * Shows the local player's amount of one collectable through an AnimatedNumerals component. The
 * value is set outright on start and on re-enable, then passed to UpdateValue every frame.
 */
using UnityEngine;
using TMPro;

public class CollectableAmountText : MonoBehaviour {

	public Collectables type;
	private AnimatedNumerals numerals;

	void Start()
	{
		numerals = GetComponent<AnimatedNumerals>();
		numerals.SetValue(LocalPlayerRegistry.instance.inventory.GetResourceAmount(type));
	}

	void OnEnable()
	{
		if (LocalPlayerRegistry.instance == null)
		{
			return;
		}

		if (LocalPlayerRegistry.instance.inventory == null)
		{
			return;
		}
		numerals = GetComponent<AnimatedNumerals>();
		numerals.SetValue(LocalPlayerRegistry.instance.inventory.GetResourceAmount(type));
	}

	void Update()
	{
		numerals.UpdateValue(LocalPlayerRegistry.instance.inventory.GetResourceAmount(type));
	}
}
