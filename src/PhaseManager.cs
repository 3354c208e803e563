/*
 * Drives the runner level through its phases with a state machine whose handlers Awake registers
 * per phase and which Update ticks every frame. The normal path is InitStage, which waits for
 * LevelInitialized, then Start, then GO (skipped in boss mode), then Game. Outside calls such as
 * LaunchEndGame, LaunchQuestCompleted, LaunchDeath and LaunchGameExit jump to FadeOut, DeathAnim
 * or BackToMenu. The flags goToNextLevel and goToClearState, set by those calls, decide where
 * FadeOut leads. The phases also switch RunnerInputManager.IgnoreInput and Time.timeScale on and
 * off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フェーズ管理
/// </summary>
public class PhaseManager : MonoBehaviour
{
    private static PhaseManager instance = null;

    public enum Phases
    {
        InitStage   = 0,
        Start       = 1,
        GO          = 2,
        Game        = 3,
        Clear       = 4,
        FadeOut     = 5,
        /// <summary>
        /// Members without explicit values continue the count, so LoadNextLevel is 6 through Death
        /// at 11; these ints are the state machine keys.
        /// </summary>
        LoadNextLevel,
        Save,
        BackToMenu,
        Wait,
        DeathAnim,
        Death,
    };

    private StateMachine stateMachine = new StateMachine();
    /// <summary>
    /// Shared countdown, reset on entering Start and Clear.
    /// </summary>
    private float timer = 0.0f;

    public float TimeBeforeGameStart = 3.0f;
    /// <summary>
    /// Picks the fade length and the exit of FadeOut: true loads the next stage, false goes back to
    /// the menu.
    /// </summary>
    private bool goToNextLevel= true;

    /// <summary>
    /// Set by LaunchQuestCompleted; makes FadeOut lead to Clear and leaves input enabled during the
    /// fade.
    /// </summary>
    private bool goToClearState = false;
    /// <summary>
    /// Set by LevelInitialized, used by Update_InitLevel and cleared when InitStage exits, so each
    /// InitStage waits for a new signal.
    /// </summary>
    private bool levelInitialized= false;

    /// <summary>
    /// Same one-shot skip as PersistentController: the first load message after Awake is ignored.
    /// </summary>
    private bool executedAwake = false;
    /// <summary>
    /// Time scale saved on entering BackToMenu, because the save wait sets time to 0 and must be
    /// undone.
    /// </summary>
    private float lastTimeScale;

    private void Awake()
    {
        ResourceLoader.CleanResources(true);

        executedAwake = true;
        stateMachine.AddState((int)Phases.InitStage, new StateMachine.StateFunction(Dummy_State), new StateMachine.StateFunction(Update_InitLevel), new StateMachine.StateFunction(OnExit_InitLevel));
        stateMachine.AddState((int)Phases.Start, new StateMachine.StateFunction(OnEnter_Start), new StateMachine.StateFunction(Update_Start), new StateMachine.StateFunction(OnExit_Start));
        stateMachine.AddState((int)Phases.GO, new StateMachine.StateFunction(OnEnter_Go), new StateMachine.StateFunction(Update_Go), new StateMachine.StateFunction(OnExit_Go));
        stateMachine.AddState((int)Phases.Game, new StateMachine.StateFunction(OnEnter_Game), new StateMachine.StateFunction(Update_Game), new StateMachine.StateFunction(OnExit_Game));
        stateMachine.AddState((int)Phases.Clear, new StateMachine.StateFunction(OnEnter_Clear), new StateMachine.StateFunction(Update_Clear), new StateMachine.StateFunction(OnExit_Clear));
        stateMachine.AddState((int)Phases.FadeOut, new StateMachine.StateFunction(OnEnter_FadeOut), new StateMachine.StateFunction(Update_FadeOut), new StateMachine.StateFunction(OnExit_FadeOut));
        stateMachine.AddState((int)Phases.LoadNextLevel, new StateMachine.StateFunction(OnEnter_LoadNextLevel), new StateMachine.StateFunction(Dummy_State), new StateMachine.StateFunction(Dummy_State));
        stateMachine.AddState((int)Phases.DeathAnim, new StateMachine.StateFunction(OnEnter_DeathAnim), new StateMachine.StateFunction(Update_DeathAnim), new StateMachine.StateFunction(Dummy_State));
        stateMachine.AddState((int)Phases.Death, new StateMachine.StateFunction(OnEnter_Death), new StateMachine.StateFunction(Update_Death), new StateMachine.StateFunction(OnExit_Death));

        stateMachine.AddState((int)Phases.BackToMenu, new StateMachine.StateFunction(OnEnter_BackToMenu), new StateMachine.StateFunction(Update_BackToMenu), new StateMachine.StateFunction(Dummy_State));
        stateMachine.AddState((int)Phases.Wait, new StateMachine.StateFunction(Dummy_State), new StateMachine.StateFunction(Dummy_State), new StateMachine.StateFunction(Dummy_State));
        // The machine starts in InitStage, so no later phase runs until LevelInitialized is
        // called.
        stateMachine.SetState((int)Phases.InitStage);
    }

    private void Start()
    {
        // Input is blocked from the first frame; entering Game turns it on.
        RunnerInputManager.IgnoreInput = true;
        executedAwake = false;
    }

    private void Update()
    {
        stateMachine.Update();
    }

    /// <summary>
    /// Receives the message of the same name broadcast last in LoadNextLevel and restarts the phase
    /// cycle at InitStage.
    /// </summary>
    private void OnLevelWasLoadedSecondPass(int level)
    {
        if (executedAwake)
        {
            executedAwake = false;
            return;
        }

        stateMachine.SetState((int)Phases.InitStage);
    }

    public Phases GetCurrentPhase()
    {
        // The state machine stores ints, so the value is cast back to the enum.
        return (Phases)stateMachine.GetState();
    }

    #region Update Level Functions

    private void OnEnter_InitLevel()
    {
        PlayerController hero = FindObjectOfType<PlayerController>();
        hero.PauseMovement();
    }

    private void Update_InitLevel()
    {
        // Resumes the hero and starts the countdown only after the level builder has reported
        // readiness.
        if (levelInitialized)
        {
            PlayerController hero = FindObjectOfType<PlayerController>();
            hero.ResumeMovement();
            stateMachine.SetState((int)Phases.Start);
        }
    }

    private void OnExit_InitLevel()
    {
        levelInitialized = false;
    }

    private void OnEnter_Start()
    {
        UIManager.GetInstance.RefreshLabels = true;
        RunnerInputManager.IgnoreInput = true;
        timer = 0.0f;

        // In free run outside the tutorial, the stage title shows for 2 seconds and Start lasts 3
        // seconds; input opens early only from the second stage on (totalLevelIndex above 0).
        // Otherwise the timer stays 0 and Start ends once the fade is done.
        if (TutorialManager.IsInTutorialMode == false && KjUser.IsFreeRun())
        {

            if (StageTheme.Instance.totalLevelIndex> 0)
            {
                RunnerInputManager.IgnoreInput = false;
            }
            UIManager.GetInstance.StageTitle.DisplayTitle(2.0f);
            timer = 3.0f;
        }
    }

    private void Update_Start()
    {
        timer -= Time.deltaTime;
        // Both the countdown and the loading fade must finish before play begins.
        if (timer <= 0.0f && LoadingFadeEffect.GetInstance.IsEffectDone)
        {

            // Boss mode skips the GO animation and enters Game directly.
            if (LevelBuilderFromFile.GetInstance.IsInBossMode)
            {
                stateMachine.SetState((int)Phases.Game);
            }
            else
            {
                stateMachine.SetState((int)Phases.GO);
            }
        }
    }

    private void OnExit_Start()
    {

    }

    //--------------------------------------

    private void OnEnter_Go()
    {
        ResourceLoader.CleanResources();

        // In the tutorial the animation is not launched, so Update_Go moves on as soon as GoAnimUI
        // reports it is not playing.
        if (TutorialManager.IsInTutorialMode == false)
        {
            UIManager.GetInstance.GoAnimUI.LaunchAnim();
        }
    }

    private void Update_Go()
    {
        if (UIManager.GetInstance.GoAnimUI.IsInAnim == false)
        {
            stateMachine.SetState((int)Phases.Game);
        }
    }

    private void OnExit_Go()
    {
    }

    //--------------------------------------

    private void OnEnter_Game()
    {
        // Game enables input on entry and its exit disables it; OnEnter_Start is the only other
        // place that turns it on.
        RunnerInputManager.IgnoreInput = false;
    }

    private void Update_Game()
    {
    }

    private void OnExit_Game()
    {
        RunnerInputManager.IgnoreInput = true;
    }

    //--------------------------------------

    private void OnEnter_Clear()
    {
        RunnerInputManager.IgnoreInput = true;
        LevelBuilderFromFile.GetInstance.ForceFlat();

        // deltaTime scales with timeScale, so the 4-second countdown below only advances at a
        // non-zero scale.
        Time.timeScale = 1.0f;
        KjSoundMaster.GameClear();
        UIManager.GetInstance.ClearWindowUI.LaunchProcess();

        timer = 4.0f;
    }

    private void Update_Clear()
    {
        timer -= Time.deltaTime;

        // After 4 seconds of game time the clear window closes and the level returns to the menu.
        if (timer < 0.0f)
        {
            UIManager.GetInstance.ClearWindowUI.StopProcess();
            goToNextLevel = false;
            stateMachine.SetState((int)Phases.BackToMenu);
        }
    }

    private void OnExit_Clear()
    {
    }

    //--------------------------------------
    private void OnEnter_FadeOut()
    {

        // Input stays enabled only on the way to Clear.
        RunnerInputManager.IgnoreInput = ((goToClearState) ? false : true);

        // Going to the next stage fades over 1.5 seconds; going to the menu takes 1.0.
        float fadeDuration = (goToNextLevel) ? 1.5f : 1.0f;

        LoadingFadeEffect.GetInstance.LaunchFadeIn(fadeDuration, false, goToNextLevel);
        Common.SoundMaster.FadeOutMusic(1);

        // Enemy health gauges are hidden for the fade.
        EnemyHPGauge[] gauges = FindObjectsOfType<EnemyHPGauge>();
        foreach (EnemyHPGauge gauge in gauges)
        {
            gauge.gameObject.SetActive(false);
        }

        GameObject hero = GameObject.FindGameObjectWithTag("Player");
        // A 9999-second invincibility keeps the hero from taking damage while the level winds
        // down.
        hero.GetComponent<InvincibilityController>().SetInvincible(9999f, InvincibilityController.InvincibleFeedbacks.None);
        hero.GetComponent<AttackMigiController>().OnLevelFinished();
    }

    private void Update_FadeOut()
    {
        // The target is checked in priority order: after LaunchQuestCompleted (clear true, next
        // false) it is Clear, after LaunchEndGame (next true) it is LoadNextLevel, and otherwise
        // BackToMenu.
        if (LoadingFadeEffect.GetInstance.IsEffectDone)
        {

            PlayerController hero = FindObjectOfType<PlayerController>();
            hero.PauseMovement();
            if (goToClearState)
            {
                stateMachine.SetState((int)Phases.Clear);
            }
            else if (goToNextLevel)
            {
                stateMachine.SetState((int)Phases.LoadNextLevel);
            }
            else
            {
                stateMachine.SetState((int)Phases.BackToMenu);
            }
        }
    }

    private void OnExit_FadeOut()
    {
        // Leaving FadeOut restores normal time, which the 0.1-second waits in LoadNextLevel and
        // the Clear countdown depend on.
        Time.timeScale = 1.0f;
    }
    //--------------------------------------
    private void OnEnter_LoadNextLevel()
    {
		// The coroutine spans several frames; moving to Wait at once keeps the machine idle until
		// the final broadcast returns it to InitStage.
		StartCoroutine(LoadNextLevel());
        stateMachine.SetState((int)Phases.Wait);
    }


	/// <summary>
	/// Moves to the next stage without loading a new scene: it advances the quest and theme,
	/// unloads textures, cleans resources and removes spawned objects. It then broadcasts the
	/// first-pass, normal and second-pass load messages in that order, 0.1 seconds apart, each
	/// carrying the current Application.loadedLevel.
	/// </summary>
	private IEnumerator LoadNextLevel()
    {
        UIManager.GetInstance.RefreshLabels = false;
        KjUser.CurrentQuest.NextStage();
        StageTheme.SwitchToNext();

        // unload texture
        PersistentController.GetInstance.BroadcastMessage("UnloadTexture", SendMessageOptions.DontRequireReceiver);

        // Clean resources
        ResourceLoader.CleanResources();

        // destroy instance
        PersistentController.DestroyInstanceGameObject();

        // WaitForSeconds runs on scaled time, so these waits only finish while timeScale is above
        // 0.
        yield return new WaitForSeconds(0.1f);

        PersistentController.GetInstance.BroadcastMessage(
            "OnLevelWasLoadedFirstPass", Application.loadedLevel, SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.1f);

        PersistentController.GetInstance.BroadcastMessage(
            "OnLevelWasLoaded", Application.loadedLevel, SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.1f);

        PersistentController.GetInstance.BroadcastMessage(
            "OnLevelWasLoadedSecondPass", Application.loadedLevel, SendMessageOptions.DontRequireReceiver);

    }

    //--------------------------------------

    private void OnEnter_DeathAnim()
    {
        // Time stays frozen through DeathAnim and Death; leaving Death sets it back to 1.
        Time.timeScale = 0;
        UIManager.GetInstance.DeathAnimUI.LaunchAnim();
    }

    private void Update_DeathAnim()
    {
        if (UIManager.GetInstance.DeathAnimUI.IsPlaying)
        {
        }
        else
        {
            // Outside free run the death screen opens; in free run the game saves and exits.
            if (KjUser.IsFreeRun() == false)
            {
                stateMachine.SetState((int)Phases.Death);
            }
            else
            {
                LaunchGameExit();
            }
        }
    }

    //--------------------------------------

    private void OnEnter_Death()
    {
        Time.timeScale = 0;
        UIManager.GetInstance.DeathHUD.SetActive(true);
        UIManager.GetInstance.DeathHUD.GetComponent<DeathScreenUI>().InitText();
    }

    private void Update_Death()
    {
    }

    private void OnExit_Death()
    {
        // Leaving Death, for example through LaunchResurrect into Game, restores time and hides
        // the death HUD.
        Time.timeScale = 1;
        UIManager.GetInstance.DeathHUD.SetActive(false);
    }
    
    //--------------------------------------

    private void OnEnter_BackToMenu()
    {
        lastTimeScale = Time.timeScale;
    }

    private void Update_BackToMenu()
    {
        // While a save is running the phase stays here with time frozen and the communicating
        // panel shown; Update still runs at zero time scale, so the check repeats each frame.
        if (!SaveManager.GetInstance.IsSaving)
        {
            Time.timeScale = lastTimeScale;
            CommunicatingPanel.SetPanelActive(false);
            // Scene choice: Story when the quest has an end dialogue and the main quest is
            // complete, Quest when the main quest is incomplete outside free run, and BattleResult
            // otherwise (for example, an incomplete main quest in free run).
            string level_name = "BattleResult";
            // true main-quest where complition
            if (!string.IsNullOrEmpty(KjUser.CurrentQuest.end_dialogue_id)
                && Common.MonoSingleton<QuestWatcher>.instance.IsMainQuestCompleted())
            {
                KjUser.CurrentDialogId = KjUser.CurrentQuest.end_dialogue_id;
                level_name = "Story";
            }
            // false main-quest where incomplition
            else if (
                !Common.MonoSingleton<QuestWatcher>.instance.IsMainQuestCompleted()
                && !KjUser.IsFreeRun())
            {
                level_name = "Quest";
            }
            ScreenTransition.LoadLevel(level_name, 1, false, false, OnFadeFinished);

            // Wait makes sure the scene load is requested only once.
            stateMachine.SetState((int)Phases.Wait);
        }
        else
        {
            CommunicatingPanel.SetPanelActive(true);
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Runs once the transition fade ends; removes the persistent and resource-loader objects and
    /// unloads unused assets before the menu.
    /// </summary>
    private void OnFadeFinished()
    {
        StageTheme.Reset();
        KjSoundMaster.OpenMenu();
        Destroy(PersistentController.GetInstance.gameObject);
        Destroy(ResourceLoader.GetInstance.gameObject);
        Resources.UnloadUnusedAssets();
        Time.timeScale = 1;
    }

    //--------------------------------------

    private void Dummy_State()
    {
    }

    #endregion


    public void LaunchEndGame()
    {
        goToNextLevel = true;
        // Leaves goToClearState as it is, so FadeOut ends in LoadNextLevel unless a quest
        // completion set it.
        stateMachine.SetState((int)Phases.FadeOut);
    }

    public void LaunchGameExit()
    {
        // セーブ開始
        SaveManager.GetInstance.LaunchSaveAsyncProcess(false);
        goToNextLevel = false;
        // BackToMenu waits until this save has finished before it changes scene.
        stateMachine.SetState((int)Phases.BackToMenu);
    }

    public void LaunchDeath()
    {
        stateMachine.SetState((int)Phases.DeathAnim);
    }

    /// <summary>
    /// Entering Game from Death runs OnExit_Death, which restores time and hides the death HUD.
    /// </summary>
    public void LaunchResurrect()
    {
        stateMachine.SetState((int)Phases.Game);
    }

    public void LaunchQuestCompleted()
    {
        // A cleared quest is saved as a win; BackToMenu waits for it.
        SaveManager.GetInstance.LaunchSaveAsyncProcess(true);
        // The hero is made invincible here and again when FadeOut is entered.
        LevelBuilderFromFile.GetInstance.ForceFlat();
        GameObject hero = GameObject.FindGameObjectWithTag("Player");
        hero.GetComponent<InvincibilityController>().SetInvincible(9999f, InvincibilityController.InvincibleFeedbacks.None);
        hero.GetComponent<AttackMigiController>().OnLevelFinished();

        goToClearState = true;
        goToNextLevel = false;
        stateMachine.SetState((int)Phases.FadeOut);
    }

    public void EmergencyExit()
    {
        // Loads the title scene directly, without any phase exit handlers or saving.
        Application.LoadLevel("KJ_Title");
    }

    public void LevelInitialized()
    {
        // Picked up by Update_InitLevel on its next tick.
        levelInitialized = true;
    }

    #region Singleton
    public static PhaseManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                // Found by scene search on first use and cached until OnDestroy clears it.
                instance = FindObjectOfType<PhaseManager>();
            }
            return instance;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
    #endregion
}
