/*
 * Describes a two-input crafting recipe and checks it against the local player's inventory. It
 * tests whether the output fits under its maximum and whether both inputs are stocked, and builds
 * the instruction text from that state. Each query reads the inventory from LocalPlayerRegistry
 * afresh. With no inventory, queries return an empty string or false.
 */
using UnityEngine;

public class CraftingRecipe
{
	public int amountA;
	public int amountB;
	public Collectables inputA;
	public Collectables inputB;

	public int amountOut;
	public Collectables output;

	public CraftingRecipe(int inAmountA, Collectables inA, int inAmountB, Collectables inB, int inAmount, Collectables inOutput)
	{
		amountA = inAmountA;
		amountB = inAmountB;
		inputA = inA;
		inputB = inB;

		amountOut = inAmount;
		output = inOutput;
	}

	public string GetRecipeInstructions()
	{
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return string.Empty;

		// Order matters: a buildable recipe shows its cost, and lack of space is reported before
		// any material shortfall.
		if (CanBeBuilt())
		{
			string message = GetCostMessage() + " makes " + GetOuputMessage();
			return message;
		}
		else if (!RoomInInventory())
		{
			string message = "You do not have space for " + amountOut.ToString()+ " more " + inv.GetLabel(output);
			return message;
		}
		else //not enough matts
		{
			int haveA = inv.GetResourceAmount(inputA);
			int haveB = inv.GetResourceAmount(inputB);
			bool isEnoughA = haveA >= amountA;
			bool isEnoughB = haveB >= amountB;

			string key = InputControl.instance.GetKeyNamesSeparated("Use");
			if (isEnoughA && isEnoughB)
			{
				
				return "Press " + key + " to craft: x" + amountOut.ToString() + " " + inv.GetLabel(output);
			}
			else
			{
				string message = "Not enough materials! \n";
				if (!isEnoughA)
				{
					// Lists only the inputs that fall short, each as have / need followed by the
					// input's label, such as "3 / 5".
					message += "\n" + haveA.ToString() + " / " + amountA.ToString() + " " + inv.GetLabel(inputA);
				}
				if (!isEnoughB)
				{
					message += "\n" + haveB.ToString() + " / " + amountB.ToString() + " " + inv.GetLabel(inputB);
				}
				return message;
			}
		}
	}

	public string GetOuputMessage()
	{
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return string.Empty;
		return "x" + amountOut.ToString() + " " + inv.GetLabel(output);
	}

	public string GetCostMessage()
	{
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return string.Empty;
		return "x" + amountA.ToString() + " " + inv.GetLabel(inputA) + " + x" +  amountB.ToString() + " " + inv.GetLabel(inputB);
	}

	public bool CanBeBuilt()
	{
		return RoomInInventory() && HaveMaterials();
	}

	public bool HaveMaterials()
	{
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return false;
		//are there enough materials
		if (inv.GetResourceAmount(inputA) < amountA)
		{
			return false;
		}
		if (inv.GetResourceAmount(inputB) < amountB)
		{
			return false;
		}
		return true;
	}

	public bool RoomInInventory()
	{
		PlayerInventory inv = LocalPlayerRegistry.instance.inventory;
		if (!inv)
			return false;
		//are there room for amountOut
		if (inv.GetResourceAmount(output) + amountOut> inv.GetResourceMax(output))
		{
			return false;
		}
		return true;
	}
}
