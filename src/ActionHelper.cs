/*
 * Extension helpers for lists of Activity: find a running effect by player and weapon type, clone
 * a template by type, and tick every effect in a list.
 */
using System.Collections.Generic;

public static class ActionHelper
{

	/// <summary>
	/// Linear search for the first entry with this exact player reference and type; returns null
	/// when none match.
	/// </summary>
	public static Activity GetThis(this List<Activity> mainList, PlayerController curentPlayer, WeaponType FruitType)
	{
		for (int i = 0; i < mainList.Count; i++)
		{
			if ( mainList[i].Target == curentPlayer &&  mainList[i].FruitType == FruitType )
				return mainList[i];
		}
		return null;
	}

	public static Activity CopyFromType(this Activity[] actionList, WeaponType FruitType)
	{
		for (int i = 0; i < actionList.Length; i++)
		{
			if ( actionList[i].FruitType == FruitType)
				return actionList[i].ClearCopy();
        }
		return null;
	}

	public static void Update(this List<Activity> actions)
	{
		for (int i = 0; i < actions.Count; i++)
		{
			actions[i].Update();
		}
	}
}
