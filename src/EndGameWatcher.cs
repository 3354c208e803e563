using UnityEngine;

/// <summary>
/// The referee of a run: the player's death goes to the death phases, a continue brings the player
/// back, and the end of a level leads on to the next level (a free run, or a quest with more
/// stages) or completes the quest. A boss stage ends with its boss instead.
/// </summary>
public class EndGameWatcher : MonoBehaviour
{
	bool deathSent;
	bool levelEndSent;
	Transform player;

	void OnLevelWasLoaded(int level)
	{
		levelEndSent = false;
	}

	void Update()
	{
		PhaseManager phases = PhaseManager.GetInstance;
		if (phases == null || phases.GetCurrentPhase() != PhaseManager.Phases.Game)
		{
			return;
		}
		if (PlayerDeathController.IsPlayerDead)
		{
			if (!deathSent)
			{
				deathSent = true;
				phases.LaunchDeath();
			}
			return;
		}
		if (player == null)
		{
			GameObject hero = GameObject.FindGameObjectWithTag("Player");
			player = hero != null ? hero.transform : null;
		}
		if (levelEndSent || LevelData.IsBossMode || player == null || player.position.x < LevelData.DistanceForEachLevel)
		{
			return;
		}
		levelEndSent = true;
		BaseQuest quest = KjUser.CurrentQuest;
		if (KjUser.IsFreeRun() || quest.StageIds.IndexOf(quest.CurrentStageId) < quest.StageIds.Count - 1)
		{
			phases.LaunchEndGame();
		}
		else
		{
			phases.LaunchQuestCompleted();
		}
	}

	/// <summary>
	/// The continue was paid: play goes on and the player comes back.
	/// </summary>
	public void OnContinue()
	{
		PhaseManager.GetInstance.LaunchResurrect();
		FindObjectOfType<PlayerRespawnController>().SpawnCurrentCharacter();
	}

	public void OnRespawnCompleted()
	{
		deathSent = false;
	}
}
