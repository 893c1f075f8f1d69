using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// And another score elements, for last visualization, logic onlu for UI
/// </summary>
public class ResultsShow : MonoBehaviour
{
	/// <summary>
	/// Name of local player
	/// </summary>
	[SerializeField]
	private Text playerName;
	/// <summary>
	/// Name of opponent
	/// </summary>
	[SerializeField]
	private Text opponentName;
	/// <summary>
	/// win Text object
	/// </summary>
	[SerializeField]
	private GameObject WINText;
	/// <summary>
	/// Local score
	/// </summary>
	[SerializeField]
	private Text playerScore;
	/// <summary>
	/// Opponent score
	/// </summary>
	[SerializeField]
	private Text opponentScore;

    void Start()
    {
        // Reports the end to analytics when the results scene starts.
        UniversalAnalytics.EndFly();
	}
}
