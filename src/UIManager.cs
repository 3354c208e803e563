/*
 * Runs the scene-wide battle HUD: it refreshes the distance, kill, coin, card and HP displays,
 * shows the pause button only in the Game phase outside tutorials, and opens and closes the pause
 * screen. Other components reach it through the lazily found GetInstance and subscribe to its
 * pause and resume events, which fire after the screens and PauseManager have changed. Awake seeds
 * the card and coin labels from DropManager and finds the PlayerDeathController that blocks
 * pausing after death.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour
{	
	// score
	public UILabel QuestName;
	public UILabel coinNum;		//小判
	public UILabel cardNum;		//トラック
	
	public UILabel distance;	//距離
	public UILabel enemyKillLabel;	//倒した敵
	public UILabel coinLabel;	//獲得小判
	
	public UILabel HPLable;		//FindPlayerGaugeからぶんどり。
	public UISlider HpGaugeFiller;
	
	public GameObject DeathHUD;
	
	public UITextEffect TextEffect;
	
	public UILabel GOLabel;
	
	public ActionButtonUI ActionButtons;
	public StageTitle StageTitle;
	
	public GameObject EnemyHPGaugeParent;	//PlayerEnemyController.MakeEnemyHpGauge で使われる。
	
	public ItemEffectUI ItemEffectUI;
	public MigiTimerUI MigiTimerUI;

	public ClearWindowUI ClearWindowUI;
	
	// ポーズ機能
	public GameObject PauseScreen;
	public GameObject ResumeCountdownScreen;
	
	public System.Action OnPauseButtonClickedEvent;
	public System.Action OnResumeButtonClickedEvent;
	
	// チュートリアルのエレメント
	public TutorialElementsUI TutoElementsUI;
	
	public GameObject PauseButton;
	
	public BossDialogUI BossDialogUI;
	
	public SkillBarUI SkillBarUI;
	
	public PlayerInfosUI PlayerInfosUI;

	public BossStartAnimUI BossStartAnimUI;
	public GoAnimUI GoAnimUI;
	public DeathAnimUI DeathAnimUI;

	public UIAtlas UIAtlas;
	public Shader[] Shaders;

	public bool RefreshLabels = true;
	
	/// <summary>
	/// Filled by GetInstance and cleared in OnDestroy, so the next scene's manager is looked up
	/// again.
	/// </summary>
	static UIManager _instance = null;
	
	PlayerDeathController deathController;
	
	void Awake()
	{
		SetCardAquiredCount( Common.MonoSingleton<DropManager>.instance.GetCardReceivedCount() );
		SetCoinAquiredCount( Common.MonoSingleton<DropManager>.instance.CoinObtained );
		
		PauseButton.SetActive(false);
		
		deathController = GameObject.FindObjectOfType<PlayerDeathController>();
	}

	int coin = 0;

	
	/// <summary>
	/// When isPlaying is already true, the coroutine skips starting the tweens and only runs the 3
	/// s wait and the restore.
	/// </summary>
	bool isPlaying = false;
	IEnumerator BlinkCardAquiredCount()
	{
		var alphaTweener = cardNum.GetComponent<TweenAlpha>();
		var scaleTweener = cardNum.GetComponent<TweenScale>();
		if (!isPlaying) {
			isPlaying = true;
			
			if (alphaTweener != null) {
				alphaTweener.from = 1;
				alphaTweener.to = 0.1f;
				alphaTweener.duration = 0.2f;
				// Ping-pong with 0.2 s legs: alpha swings between 1 and 0.1 and scale between 1
				// and 1.25 until the restore.
				alphaTweener.style = UITweener.Style.PingPong;
				alphaTweener.ResetToBeginning();
				alphaTweener.PlayForward();
			}

			if (scaleTweener != null) {
				scaleTweener.from = Vector3.one;
				scaleTweener.to = Vector3.one * 1.25f;
				scaleTweener.duration = 0.2f;
				scaleTweener.style = UITweener.Style.PingPong;
				scaleTweener.ResetToBeginning();
				scaleTweener.PlayForward();
			}
		}

		yield return new WaitForSeconds(3);
		if (alphaTweener != null) {
			// Starting from the current value lets the restore begin wherever the ping-pong is,
			// without a jump.
			alphaTweener.SetStartToCurrentValue();
			alphaTweener.to = 1;
			alphaTweener.duration = 0.2f;
			alphaTweener.style = UITweener.Style.Once;
			alphaTweener.ResetToBeginning();
			alphaTweener.PlayForward();
		}
		if (scaleTweener != null) {
			scaleTweener.SetStartToCurrentValue();
			scaleTweener.to = Vector3.one;
			scaleTweener.duration = 0.2f;
			scaleTweener.style = UITweener.Style.Once;
			scaleTweener.ResetToBeginning();
			scaleTweener.PlayForward();
		}

		isPlaying = false;
	}
	
	public void SetCardAquiredCount(int cardAquiredCount)
	{
		var newValue = cardAquiredCount.ToString();
		// Text changes only on a new value; a count of 0 updates the label without blinking. The
		// blink is stopped and started by name so a new card restarts it.
		if (cardNum.text != newValue) {
			cardNum.text = newValue;
			if (cardAquiredCount > 0) {
				StopCoroutine("BlinkCardAquiredCount");
				StartCoroutine("BlinkCardAquiredCount");
			}
		}
	}
	
	public void OnDisplayDistance (float totalDistance)
	{
		if (KjUser.IsFreeRun()) {
			// The cast truncates and N0 adds group separators from the current culture, e.g.
			// 1234.7 gives "1,234 m"; distance is shown only in free run.
			var text = ((int)totalDistance).ToString("N0") + " m";
			if (distance.text != text) {
				distance.text = text;
			}
		}
	}
	
	public void OnDisplayKillCount (int enemyKilled)
	{
		if (enemyKillLabel.text != enemyKilled.ToString()) {
			enemyKillLabel.text = enemyKilled.ToString();
		}
	}

	public void SetCoinAquiredCount(int coin)
	{
		if (coinLabel.text != coin.ToString()) {
			coinLabel.text = coin.ToString();
		}
	}
	//---------------以下View切り分けできた部分
	
	void Update()
	{
		if (RefreshLabels) {
			OnDisplayDistance (Common.MonoSingleton<DistanceManager>.instance.CurrentTotalDistance);
			OnDisplayKillCount (Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill);
		}
		OnDisplayHPGauge ();

		bool pauseStatus = false;
		// The pause button is shown only in the Game phase outside tutorials; SetActive is called
		// only when that differs from the current state.
		if (PhaseManager.GetInstance.GetCurrentPhase() == PhaseManager.Phases.Game && !TutorialManager.IsInTutorialMode) {
			pauseStatus = true;
		}
		if (PauseButton.activeSelf != pauseStatus) {
			PauseButton.SetActive(pauseStatus);
		}
	}
	

	/// <summary>
	/// Last HP written to the label; -1 differs from any non-negative HP, so the first call writes
	/// the label.
	/// </summary>
	float lastHP = -1;
	public void OnDisplayHPGauge ()
	{
		int currHp = PlayerCharacteristics.GetInstance.CurrentHP;
		int maxHp  = PlayerCharacteristics.GetInstance.MaxHP;
		var currRatio = (float)currHp / (float)maxHp;

		// Eases toward the target until within 0.001; unscaled time keeps it moving whatever the
		// time scale. For example, value 1, target 0.5 and a 0.02 s frame give t 0.1 and a new
		// value of 0.95.
		if (Mathf.Abs(HpGaugeFiller.value - currRatio) >= 0.001f) {
			HpGaugeFiller.value = Mathf.Lerp(HpGaugeFiller.value, currRatio, Time.unscaledDeltaTime * 5);
		}
		
		if (currHp != lastHP) {
			HPLable.text = string.Format("{0} / {1}", currHp, maxHp);

			lastHP = currHp;
		}
	}

	public void OnResumeButtonClicked()
	{
		KjSoundMaster.Decide();
		// The pause screen is hidden and the resume countdown started before subscribers hear the
		// event.
		PauseScreen.SetActive(false);
		ResumeCountdownScreen.GetComponent<ResumeGameController>().LaunchResume();

		if (OnResumeButtonClickedEvent != null) {
			OnResumeButtonClickedEvent();
		}
	}
	
	public void OnPauseButtonClicked()
	{
		// Pausing needs the Game phase, a living player (or no death controller) and no tutorial;
		// the screen and PauseManager change before the event fires.
		if (PhaseManager.GetInstance.GetCurrentPhase() == PhaseManager.Phases.Game) {
			if (deathController == null || deathController.IsDead == false) {
				if (!TutorialManager.IsInTutorialMode) {
					KjSoundMaster.OpenMenu();
					PauseScreen.SetActive(true);
				
					PauseManager.GetInstance.PauseGame();
			
					if (OnPauseButtonClickedEvent != null) {
						OnPauseButtonClickedEvent();
					}
				}
			}
		}
	}
	
	public static UIManager GetInstance {
		get { 
			if (_instance == null) {
				// Found by a scene search on first use and then cached.
				_instance = GameObject.FindObjectOfType(typeof(UIManager)) as UIManager;
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		UIAtlas = null;
		_instance = null;
	}
	
}
