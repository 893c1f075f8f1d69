using System;
using UnityEngine;

/// <summary>
/// Date for display in result screen and in game
/// </summary>
[Serializable]
public class SimplePlayersData : IComparable
{
	/// <summary>
	/// Simple data - for end results
	/// </summary>
	public string nickName;
	public int points;
	public int kills;
	public int deads;
	public int hp = 100;

	/// <summary>
	/// Compare for result shower
	/// </summary>
	/// <param name="obj">Object for compare</param>
	/// <returns></returns>
	public int CompareTo(object obj)
	{
		// Sorts by points, highest first. obj must be a SimplePlayersData; null or any other type
		// throws NullReferenceException.
		float anothor = (obj as SimplePlayersData).points;
		if (anothor < points)
			return -1;
		else if (anothor > points)
			return 1;
		else
			return 0;
	}
	/// <summary>
	/// Reset date for new match
	/// </summary>
	public void Reset()
	{
		points = 0;
		// hp returns to the field's starting value of 100, and nickName is kept.
		hp = 100;
		kills = 0;
		deads = 0;
	}
}
