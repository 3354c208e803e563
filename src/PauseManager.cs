/*
 * Pauses and resumes play, but only during the Game phase. Pausing freezes scaled time, blocks
 * runner input and raises OnPauseGame, and resuming undoes each of these and raises OnResumeGame.
 * The instance is found by scene search when first needed.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
	private static PauseManager instance = null;

	public System.Action OnPauseGame;
	public System.Action OnResumeGame;

	public bool IsGamePaused { get; private set; }

	private void Awake()
	{
		IsGamePaused = false;
	}

	public void SwitchPauseState()
	{
		// Ignored outside Game, so countdowns, fades and death screens cannot be paused.
		if (PhaseManager.GetInstance.GetCurrentPhase() != PhaseManager.Phases.Game)
		{
			return;
		}

		if (IsGamePaused)
		{
			ResumeGame();
		}
		else
		{
			PauseGame();
		}
	}

	public void PauseGame()
	{
		IsGamePaused = true;
		// Zero time scale stops deltaTime-driven motion until ResumeGame sets it back to 1.
		Time.timeScale = 0;
		RunnerInputManager.IgnoreInput = true;

		if (OnPauseGame != null)
		{
			OnPauseGame();
		}
	}

	public void ResumeGame()
	{
		IsGamePaused = false;
		Time.timeScale = 1;
		RunnerInputManager.IgnoreInput = false;

		if (OnResumeGame != null)
		{
			OnResumeGame();
		}
	}

	#region Singleton
	public static PauseManager GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PauseManager)) as PauseManager;
			}

			return instance;
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}

	#endregion
}
