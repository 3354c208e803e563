/*
 * Drives the boss-mode sequence as a StateMachine of phases and does nothing when
 * LevelData.IsBossMode is false. It waits for the main PhaseManager to reach its Game phase, then
 * either plays the parasite warning cut-ins listed in WarningLocKeys or goes straight to the boss
 * start animation. Runner input stays blocked until the one-second countdown before Game.
 * SetQuestCompleted moves to End, which slows time to half speed, focuses the camera on the boss
 * and then hands off to PhaseManager.LaunchQuestCompleted. Update ticks the machine only while
 * LevelBuilderFromFile reports boss mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossPhaseManager : MonoBehaviour
{
	public enum Phases
	{
		WaitForGamePhase,
		StartDialog,
		InGameDialog,
		StartBoss,
		TimerBeforeGame,
		Game,
		End,
		Wait,
	}
	public BossDialog BossDialog;
	public List<string> WarningLocKeys = new List<string>();
	
	static BossPhaseManager _instance = null;
	float timer;
	/// <summary>
	/// Seconds to wait before the warnings are launched. Update_InGameDialog keeps counting it down
	/// after that point, so it goes negative and is never reset.
	/// </summary>
	float timerBeforeLaunch = 2f;
	ParasiteDetector paraDetector;
	StateMachine stateMachine = new StateMachine();
	

	void Awake()
	{
		if (!LevelData.IsBossMode)
		{
			return;
		}
		
		stateMachine.AddState((int)Phases.WaitForGamePhase, dummyState, update_WaitForGamePhase, dummyState);
		stateMachine.AddState((int)Phases.StartDialog, OnStartDialog, Update_StartDialog, dummyState);
		stateMachine.AddState((int)Phases.InGameDialog, OnStart_InGameDialog, Update_InGameDialog, dummyState);
		stateMachine.AddState((int)Phases.StartBoss, OnStart_StartBoss, Update_StartBoss, dummyState);
		stateMachine.AddState((int)Phases.TimerBeforeGame, OnStart_TimerBeforeGame, Update_TimerBeforeGame, dummyState);
		stateMachine.AddState((int)Phases.Game, OnStart_Game, dummyState, dummyState);
		stateMachine.AddState((int)Phases.End, OnStart_End, Update_End, dummyState);
		stateMachine.AddState((int)Phases.Wait, dummyState, dummyState, dummyState);
		
		stateMachine.SetState((int)Phases.WaitForGamePhase, false);
	}

	void Start()
	{
		if (!LevelData.IsBossMode)
		{
			return;
		}
		
		GameObject goSpawner = new GameObject("bossSpawner");
		// Places the spawner 30 units right of and 10 units above the origin.
		goSpawner.transform.position += Vector3.right * 30f + Vector3.up * 10f;
		goSpawner.AddComponent<EnemySpawner>();
	}

	void update_WaitForGamePhase()
	{
		if (PhaseManager.GetInstance.GetCurrentPhase() == PhaseManager.Phases.Game)
		{
			if (WarningLocKeys.Count <= 0)
			{
				stateMachine.SetState((int)Phases.StartBoss, false);
			}else{
				stateMachine.SetState((int)Phases.InGameDialog, false);
			}
			// Input stays blocked from here until OnStart_TimerBeforeGame turns it back on.
			RunnerInputManager.IgnoreInput = true;
		}
	}

	void OnStartDialog()
	{
		BossDialog.StartDialog();
	}

	void Update_StartDialog()
	{
		if (BossDialog.IsDialogFinished())
		{
			if (WarningLocKeys.Count <= 0){
				stateMachine.SetState((int)Phases.StartBoss, false);
			}else{
				stateMachine.SetState((int)Phases.InGameDialog, false);
			}
		}
	}

	void OnStart_InGameDialog()
	{
		paraDetector = FindObjectOfType<ParasiteDetector>();
		StartCoroutine(delayedWarningLaunch());
	}

	IEnumerator delayedWarningLaunch()
	{
		yield return new WaitForSeconds(timerBeforeLaunch);
		if (paraDetector != null)
		{
			paraDetector.LaunchListWarning(WarningLocKeys.ToArray());
		}
	}

	void Update_InGameDialog()
	{
		timerBeforeLaunch -= Time.deltaTime;
		// Leaves this phase when no detector exists, or when the cut-in is hidden and
		// timerBeforeLaunch has fallen below -1, which is at least three seconds after entering,
		// starting from 2.
		if (paraDetector == null || (!paraDetector.IsCutInVisible && timerBeforeLaunch < -1f))
		{
			stateMachine.SetState((int)Phases.StartBoss, false);
		}
	}

	void OnStart_StartBoss()
	{
		UIManager.GetInstance.BossStartAnimUI.PlayAnim();
	}

	void Update_StartBoss()
	{
		timer -= Time.deltaTime;
		if (!UIManager.GetInstance.BossStartAnimUI.IsPlaying)
		{
			stateMachine.SetState((int)Phases.TimerBeforeGame, false);
		}
		
	}

	void OnStart_TimerBeforeGame()
	{
		RunnerInputManager.IgnoreInput = false;
		timer = 1f;
	}

	void Update_TimerBeforeGame()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			stateMachine.SetState((int)Phases.Game, false);
		}
	}

	void OnStart_Game()
	{
	}

	void OnStart_End()
	{
		// At half time scale the one-second timer below lasts two real seconds, because
		// Time.deltaTime is scaled too.
		Time.timeScale = 0.5f;
		timer = 1f;
		AIBoss boss = FindObjectOfType<AIBoss>();
		if (boss != null)
		{
			Camera.main.GetComponent<CameraFollowRunner>().enabled = false;
			Camera.main.GetComponent<CameraFocusOnTarget>().LaunchFocus(boss.transform);
		}
	}

	void Update_End()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			// Time scale is restored before handing off to PhaseManager, so the completion flow
			// runs at normal speed.
			Time.timeScale = 1f;
			stateMachine.SetState((int)Phases.Wait, false);
			PhaseManager.GetInstance.LaunchQuestCompleted();
		}
	}

	void dummyState(){}

	void Update()
	{
		if (!LevelBuilderFromFile.GetInstance.IsInBossMode)
		{
			return;
		}
		
		stateMachine.Update();
	}

	public Phases GetCurrentPhase()
	{
		return (Phases)stateMachine.GetState();
	}

	public void SetQuestCompleted()
	{
		stateMachine.SetState((int)Phases.End, false);
	}

	/// <summary>
	/// Caches the first BossPhaseManager found; OnDestroy clears the cache so the next scene looks
	/// it up again.
	/// </summary>
	public static BossPhaseManager GetInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BossPhaseManager>();
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		_instance = null;
	}
}
