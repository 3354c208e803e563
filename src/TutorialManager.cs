/*
 * Drives the scripted tutorial run with a state machine. It waits until the player's x position
 * passes the next entry in Events, enters that entry's step, and returns to WaitDistance once the
 * step's condition is met. Teaching steps freeze the game and queue dialog keys; their update
 * handlers wait for the dialog to close, enable only the taught input, then wait for that press.
 * Every step other than None and WaitDistance leaves through onExitState, which locks input,
 * clears the tutorial UI and eases time back to normal over 0.2 real seconds.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
	public const string TutorialParasiteId = "en_900000";
	public const string TutorialPublicId = "en_900001";
	public const string TutorialObstacleId = "ob_001001";
	static bool _isInTutorialMode = false;
	/// <summary>
	/// True only when both quest references exist and the current quest's id equals the tutorial
	/// quest's id.
	/// </summary>
	public static bool IsInTutorialMode {
		get {
			if (KjUser.TutorialQuest == null || KjUser.CurrentQuest == null) {
				return false;
			}

			if (KjUser.CurrentQuest.quest_id != KjUser.TutorialQuest.quest_id) {
				return false;
			}

			return true;
		}
	}

	public Transform JumpButton;
	public Transform AttackButton;

	StateMachine stateMachine = new StateMachine();
	/// <summary>
	/// One trigger: when the player's x passes Distance, the state machine enters TutoStep.
	/// </summary>
	[System.Serializable]
	public class TutoEvent {
		public float Distance;
		public TutorialSteps TutoStep;
	}
	/// <summary>
	/// These values are cast to int as state keys; Awake registers every one except DummyEnemy.
	/// </summary>
	public enum TutorialSteps {
		None,
		WaitDistance,
		UIExplanation,
		Jump,
		DoubleJump,
		Obstacle,
		Treasure,
		Rope,
		ParasiteEnemy,
		DummyEnemy,
		CureItem,
		Attack_ShortRange,
		Start,
		Finish,
		Scroll,
		TakeDamage,
		Public,
		Skill,
	}
	int currentEventIndex = 0;
	/// <summary>
	/// Entries must stay ordered by increasing Distance. Only the entry at currentEventIndex is
	/// tested, so an out-of-order entry fires as soon as the one before it has finished.
	/// </summary>
	public readonly List<TutoEvent> Events = new List<TutoEvent>() {
		new TutoEvent(){Distance = 20, TutoStep = TutorialSteps.UIExplanation} ,//UIexplanation
		new TutoEvent(){Distance = 35, TutoStep = TutorialSteps.Start} ,//start
		new TutoEvent(){Distance = 78, TutoStep = TutorialSteps.Jump} ,//jump
		new TutoEvent(){Distance = 98, TutoStep = TutorialSteps.Jump} ,//jump
		new TutoEvent(){Distance = 102, TutoStep = TutorialSteps.DoubleJump} ,//doublejump
		new TutoEvent(){Distance = 116, TutoStep = TutorialSteps.Scroll} ,//scroll
		new TutoEvent(){Distance = 142, TutoStep = TutorialSteps.Obstacle} ,//obstacle
		new TutoEvent(){Distance = 166, TutoStep = TutorialSteps.TakeDamage} ,//take damage
		new TutoEvent(){Distance = 192, TutoStep = TutorialSteps.CureItem} ,//item
		new TutoEvent(){Distance = 218, TutoStep = TutorialSteps.ParasiteEnemy} ,//parasiteEnemy
		new TutoEvent(){Distance = 238, TutoStep = TutorialSteps.Rope} ,//rope
		new TutoEvent(){Distance = 289, TutoStep = TutorialSteps.Treasure} ,//treasrue
		new TutoEvent(){Distance = 316, TutoStep = TutorialSteps.Public} ,//public
		new TutoEvent(){Distance = 340, TutoStep = TutorialSteps.Skill} ,//skill

		new TutoEvent(){Distance = 366, TutoStep = TutorialSteps.Finish} ,// finish
	};

	public Transform playerTransform;

	bool isUISkipButtonOn = false;
	float waitExplanation = 0;

	/// <summary>
	/// This is the localization key for the UI mode shown after the dialog; each teaching step
	/// overwrites it on entry.
	/// </summary>
	string finalLocKey = string.Empty;
	/// <summary>
	/// Stays true from a step's entry until its dialog closes, so each update handler runs its
	/// post-dialog setup exactly once.
	/// </summary>
	bool waitForDialog = false;

	float skillTimer = 0;
	/// <summary>
	/// Set on entering the skill step and cleared by onLaunchedSkill; updateState_Skill polls it.
	/// </summary>
	public static bool WaitingForSkill = false;
	bool foundSkill = false;

	/// <summary>
	/// These fields hold the current time-scale lerp, from fromScale to toScale over
	/// LerpTimeToUpdate unscaled seconds.
	/// </summary>
	float fromScale = 0;
	float toScale = 1;
	bool shouldUpdateTimeScale = false;
	float timer = 0;

	private void Awake() {
		// Input is unlocked first so that a non-tutorial run keeps both buttons usable after this
		// component disables itself.
		RunnerInputManager.CanPressJump = true;
		RunnerInputManager.CanPressAttack = true;
		if (!IsInTutorialMode) {
			this.enabled = false;
		    return;
		}

		if (playerTransform == null) {
			playerTransform = FindObjectOfType<PlayerController>().transform;
		}

		TutorialQuest tutoQuest = new TutorialQuest();
		MonoSingleton<QuestWatcher>.instance.Reset();
		MonoSingleton<QuestWatcher>.instance.AddMainQuest(tutoQuest);

		// In the tutorial, input starts locked, and each step unlocks only the button it teaches.
		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		// 튜토리얼 상태머신
		stateMachine.AddState((int)TutorialSteps.None, dummyState, dummyState, dummyState);
		stateMachine.AddState((int)TutorialSteps.WaitDistance, dummyState, update_WaitDistance, dummyState);
		stateMachine.AddState((int)TutorialSteps.UIExplanation, OnEnterState_UIExplanation, updateState_UIExplanation, onExitState);

		stateMachine.AddState((int)TutorialSteps.Jump, onEnterState_Jump, updateState_Jump, onExitState);
		stateMachine.AddState((int)TutorialSteps.DoubleJump, onEnterState_DoubleJump, updateState_Jump, onExitState);
		stateMachine.AddState((int)TutorialSteps.Obstacle, onEnterState_Obstacle, updateState_Jump, onExitState);
		stateMachine.AddState((int)TutorialSteps.Rope, onEnterState_Rope, updateState_Rope, onExitState);


		stateMachine.AddState((int)TutorialSteps.Treasure, onEnterState_Treasure, updateState_Attack, onExitState);
		stateMachine.AddState((int)TutorialSteps.ParasiteEnemy, onEnterState_ParasiteEnemy, updateState_Attack, onExitState);
		
		stateMachine.AddState((int)TutorialSteps.CureItem, onEnterState_CureItem, updateState_Wait, onExitState);
		stateMachine.AddState((int)TutorialSteps.Attack_ShortRange, dummyState, dummyState, onExitState);
		
		stateMachine.AddState((int)TutorialSteps.Start, onEnterState_Start, updateState_Wait, onExitState);
		stateMachine.AddState((int)TutorialSteps.Finish, onEnterState_Finish, updateState_Wait, onExitState);
		
		stateMachine.AddState((int)TutorialSteps.Scroll, onEnterState_Scroll, updateState_Wait, onExitState);
		stateMachine.AddState((int)TutorialSteps.TakeDamage, onEnterState_TakeDamage, updateState_Wait, onExitState);
		stateMachine.AddState((int)TutorialSteps.Public, onEnterState_Public, updateState_Wait, onExitState);
		stateMachine.AddState((int)TutorialSteps.Skill, onEnterState_Skill, updateState_Skill, onExitState);

		stateMachine.SetState((int)TutorialSteps.WaitDistance);
	}

	void OnEnterState_UIExplanation() {
		FreezeGame();
		UIManager.GetInstance.TutoElementsUI.SetUIExplanationMode();
		foreach (var skillButton in UIManager.GetInstance.SkillBarUI.SkillButtons) {
			skillButton.OnPauseGame();
		}
		waitExplanation = 3f;
	}

	void updateState_UIExplanation() {
		// Unscaled time is used because the game is frozen; the skip prompt appears after three
		// real seconds.
		waitExplanation -= Time.unscaledDeltaTime;
		if (waitExplanation <= 0) {
			if (!isUISkipButtonOn) {
				UIManager.GetInstance.TutoElementsUI.SetUIExplanationModeSkipButton();
				isUISkipButtonOn = true;
			}

			// Any click or touch after that delay ends the explanation and resumes the skill
			// buttons. onExitState then restores the time scale.
			if (Input.GetMouseButtonDown(0)) {
				foreach (var skillButton in UIManager.GetInstance.SkillBarUI.SkillButtons) {
					skillButton.OnResumeGame();
				}
				stateMachine.SetState((int)TutorialSteps.WaitDistance);
			}
		}
	}

	void update_WaitDistance() {
		// Once every event has fired, the tutorial is marked complete and the machine parks in
		// None, whose handlers do nothing.
		if (currentEventIndex >= Events.Count || currentEventIndex < 0) {
			MonoSingleton<QuestWatcher>.instance.CompleteTutorial();
			stateMachine.SetState((int)TutorialSteps.None);
			return;
		}

		// 다음 트리거 거리에 도달하는지 체크
		if (playerTransform.position.x > Events[currentEventIndex].Distance) {
			// check distance
			stateMachine.SetState((int)Events[currentEventIndex].TutoStep);
			currentEventIndex++;
		}
	}

	/// <summary>
	/// Sets the tutorial panel depth to 15 and subscribes onLaunchedSkill, so launching a skill
	/// clears WaitingForSkill.
	/// </summary>
	void onEnterState_Skill() {
		FreezeGame();
		FreezeGame();
		waitForDialog = true;
		WaitingForSkill = true;
		finalLocKey = "Battle_Tutorial_Skill";
		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;
		UIManager.GetInstance.TutoElementsUI.GetComponent<UIPanel>().depth = 15;
		playerTransform.GetComponent<PlayerSkillController>().OnLaunchSkill += onLaunchedSkill;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	void onEnterState_Jump() {
		FreezeGame();
		waitForDialog = true;
		// The first key is queued for the dialog, and the second is kept in finalLocKey for
		// SetJumpMode once the dialog ends.
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Jump1");
		finalLocKey = "Battle_Tutorial_Jump2";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	void onEnterState_DoubleJump() {
		FreezeGame();
		waitForDialog = true;
		finalLocKey = "Battle_Tutorial_DoubleJump";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	void onEnterState_Obstacle() {
		FreezeGame();
		waitForDialog = true;
		finalLocKey = "Battle_Tutorial_Obstacle";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	/// <summary>
	/// Shared by Jump, DoubleJump and Obstacle. After the dialog closes only jump is enabled, and
	/// the next jump press returns to WaitDistance.
	/// </summary>
	void updateState_Jump() {
		if (waitForDialog && !UIManager.GetInstance.TutoElementsUI.IsDialogInProcess()) {
			UIManager.GetInstance.TutoElementsUI.SetJumpMode(finalLocKey);
			RunnerInputManager.CanPressJump = true;
			RunnerInputManager.CanPressAttack = false;
			waitForDialog = false;
		}

		if (RunnerInputManager.PressedJump) {
			stateMachine.SetState((int)TutorialSteps.WaitDistance);
		}
	}

	void onLaunchedSkill() {
		WaitingForSkill = false;
	}

	/// <summary>
	/// When no visible skill button exists, the hint gets the zero vector and the step ends on its
	/// own after three real seconds. Otherwise it waits until onLaunchedSkill clears
	/// WaitingForSkill.
	/// </summary>
	void updateState_Skill() {
		if (waitForDialog && !UIManager.GetInstance.TutoElementsUI.IsDialogInProcess()) {
			Vector3 skillButtonTransformPosition = Vector3.zero;
			skillTimer = 0;
			foundSkill = false;
			// The first visible button in list order is the one highlighted.
			foreach (var skillButton in UIManager.GetInstance.SkillBarUI.SkillButtons) {
				if (skillButton.IsVisible) {
					skillButtonTransformPosition = skillButton.transform.position;
					foundSkill = true;
					break;
				}
			}			
			
			UIManager.GetInstance.TutoElementsUI.SetDummyMode(finalLocKey, skillButtonTransformPosition, foundSkill);
			waitForDialog = false;
		}
		if (!waitForDialog) {
			skillTimer += Time.unscaledDeltaTime;

			if (WaitingForSkill == false ) {
				stateMachine.SetState((int)TutorialSteps.WaitDistance); 
			} else if (foundSkill == false && skillTimer >= 3f) {
				stateMachine.SetState((int)TutorialSteps.WaitDistance);
			}
		}
	}

	void onEnterState_Treasure() {
		FreezeGame();
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Treasure1");
		finalLocKey = "Battle_Tutorial_Treasure2";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	void onEnterState_ParasiteEnemy() {
		FreezeGame();
		waitForDialog = true;
		finalLocKey = "Battle_Tutorial_AttackParasite";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	/// <summary>
	/// Shared by Treasure and ParasiteEnemy: after the dialog only attack is enabled, and the next
	/// attack press ends the step.
	/// </summary>
	void updateState_Attack() {
		if (waitForDialog && !UIManager.GetInstance.TutoElementsUI.IsDialogInProcess()) {
			UIManager.GetInstance.TutoElementsUI.SetAttackMode(finalLocKey);
			RunnerInputManager.CanPressJump = false;
			RunnerInputManager.CanPressAttack = true;
			waitForDialog = false;
		}

		if (RunnerInputManager.AttackButtonJustPressed) {
			stateMachine.SetState((int)TutorialSteps.WaitDistance);
		}
	}

	void onEnterState_Rope() {
		FreezeGame();
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Rope1");
		finalLocKey = "Battle_Tutorial_Rope2";

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}
	
	void updateState_Rope() {
		if (waitForDialog && !UIManager.GetInstance.TutoElementsUI.IsDialogInProcess()) {
			RopeAnchorSpawner ropeAnchor = FindObjectOfType<RopeAnchorSpawner>();
			UIManager.GetInstance.TutoElementsUI.SetDummyMode(finalLocKey, ropeAnchor.transform.position, false);
			RunnerInputManager.CanPressJump = false;
			RunnerInputManager.CanPressAttack = false;
			waitForDialog = false;
		}


		// Both buttons stay locked here, yet either an attack press or a rope press ends the step.
		if (RunnerInputManager.AttackButtonJustPressed) {
			stateMachine.SetState((int)TutorialSteps.WaitDistance);
		}
		if (RunnerInputManager.RopeButtonJustPressed) {
			stateMachine.SetState((int)TutorialSteps.WaitDistance);
		}

	}


	void onEnterState_CureItem() {
		FreezeGame();
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_CureItem1");
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_CureItem2");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(true);
	}

	/// <summary>
	/// Unlike the teaching steps, Start, Finish, Scroll, TakeDamage and Public don't call
	/// FreezeGame, and they pass false to LaunchDialog.
	/// </summary>
	void onEnterState_Start() {
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Start");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(false);
	}

	void onEnterState_Finish() {
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Finish");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(false);
	}

	void onEnterState_Scroll() {
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Scroll");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(false);
	}

	void onEnterState_TakeDamage() {
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_TakeDamage");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(false);
	}

	void onEnterState_Public() {
		waitForDialog = true;
		UIManager.GetInstance.TutoElementsUI.DialogKeys.Add("Battle_Tutorial_Public");

		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.LaunchDialog(false);
	}
	   
	/// <summary>
	/// Ends the dialog-only steps (CureItem, Start, Finish, Scroll, TakeDamage, Public) as soon as
	/// the dialog closes, with no input required.
	/// </summary>
	void updateState_Wait() {
		if (waitForDialog && !UIManager.GetInstance.TutoElementsUI.IsDialogInProcess()) {
			waitForDialog = false;
			stateMachine.SetState((int)TutorialSteps.WaitDistance);
		}
	}

	void onEnterState_Freeze() {
		FreezeGame();
	}

	/// <summary>
	/// Runs on leaving every teaching step, so input is relocked and time resumes whichever
	/// condition ended the step.
	/// </summary>
	void onExitState() {
		RunnerInputManager.CanPressJump = false;
		RunnerInputManager.CanPressAttack = false;

		UIManager.GetInstance.TutoElementsUI.ClearUI();

		ResumeGame();
	}

	void dummyState() {

	}
	/// <summary>
	/// Freeze and resume both start from the current scale, so a call made mid-lerp continues from
	/// the partial value rather than jumping.
	/// </summary>
	void FreezeGame() {
		fromScale = Time.timeScale;
		toScale = 0;
		timer = 0;
		shouldUpdateTimeScale = true;
	}

	void ResumeGame() {
		fromScale = Time.timeScale;
		toScale = 1;
		timer = 0;
		shouldUpdateTimeScale = true;
	}

	const float LerpTimeToUpdate = 0.2f;
	/// <summary>
	/// Unscaled time keeps the lerp moving once timeScale reaches 0. For example, freezing from 1
	/// gives 0.5 after 0.1 s and 0 after 0.2 s. Mathf.Lerp clamps t, so an overshooting timer stays
	/// at the target.
	/// </summary>
	void updateTimeScale() {
		if (shouldUpdateTimeScale) {
			timer += Time.unscaledDeltaTime;
			Time.timeScale = Mathf.Lerp(fromScale, toScale, timer / LerpTimeToUpdate);
			if (timer > LerpTimeToUpdate) {
				shouldUpdateTimeScale = false;
			}
		}	
	}

	// Update is called once per frame
	void Update () {
		// 상태머신 업데이트
		if (IsInTutorialMode) {
			// Time is eased before the state update, so a freeze requested during this frame's
			// state update starts easing on the next frame.
			updateTimeScale();
			stateMachine.Update();
		}
	}
}
