/*
 * Holds a digesting item and its remaining amount; Clear empties both.
 */
using UnityEngine;

public class HungerSlot
{
	public float amountLeft;
	public PlayerResource item;

	public HungerSlot ()
	{

	}

	public void Clear ()
	{
		item = null;
		amountLeft = 0f;
	}
}
