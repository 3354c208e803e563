/*
 * Raises the player's speed over time in free-run mode, and disables itself otherwise. Ranks are
 * sorted by TimeForRank. Each frame the timer advances, getNewCurrentRank finds the highest rank
 * passed, and each newly reached rank adds its SpeedFactorToAdd to PlayerController.SpeedFactor.
 * Example: ranks at 10 s and 30 s; at 12 s rank 0 applies its +10.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSpeedController : MonoBehaviour 
{
	PlayerController	controller;

	[System.Serializable]
	public class SpeedRank
	{
		public float TimeForRank;
		public float SpeedFactorToAdd = 10;
	}

	public bool ExecuteOnlyInFreeRun = true;

	public List<SpeedRank> Ranks = new List<SpeedRank>();

	int currentRank = -1;
	float timer = 0.0f;

	void Awake()
	{
		if( ExecuteOnlyInFreeRun == true && (KjUser.IsFreeRun() == false ) )
		{
			enabled = false;
		}
		timer = 0.0f;

		controller = GetComponent<PlayerController>();

		Ranks.Sort( delegate(SpeedRank x, SpeedRank y) {
			// Ranks are sorted by ascending time so the scan can stop at the first rank not yet
			// reached.
			return x.TimeForRank.CompareTo(y.TimeForRank);
		}
		);
	}

	private int getNewCurrentRank()
	{
		int rank = currentRank;
		// Starts from the current rank, skipping -1, so the scan only moves forward.
		for( int i = currentRank; i < Ranks.Count; i++ )
		{
			if( i < 0 )
				continue;

			if( timer > Ranks[i].TimeForRank )
				rank = i;
			else
				break;
		}

		if( rank != currentRank )
			DebugHelper.Log( "new speed rank : " + rank );

		return rank;
	}

	private void Update()
	{
		timer += Time.deltaTime;
		int newRank = getNewCurrentRank();
		if( newRank > currentRank )
		{
			currentRank = newRank;
			// Only the reached rank's factor is added, not those of any ranks passed in the same
			// frame.
			controller.SpeedFactor += Ranks[currentRank].SpeedFactorToAdd;
		}
	}
}
