/*
 * Drives one battle skill button. It fills its icon, background and short text from a card,
 * animates recast and in-use progress given as ratios, and slides itself in and out with its
 * TweenPosition. Outside callers push state through SetCanUse, SetRecastRatio, SetInUseRatio and
 * SetRecastTime, and those values also feed the recast line in a SkillInfosUI window. That window
 * opens only while paused, after a 0.2 s hold. The pause and resume events from UIManager,
 * subscribed in Start, slide a hidden button in for the pause and back out afterwards.
 */
using UnityEngine;
using System.Collections;

public class SkillButtonUI : MonoBehaviour
{
	/// <summary>
	/// For Classic buttons this indexes KjUser.BattleCards; it is also the id passed to
	/// PlayerSkillController on click.
	/// </summary>
	public int SkillButtonId = 0;
	public SkillButtonType SkillType = SkillButtonType.Classic;
	public UISprite BG0;
	public UISprite MigiIcon;
	public UISprite AlphaMask;
	public UISprite IsUseMask;
	public UISprite RadialFiller;
	public UILabel SkillOKLabel;
	public UILabel InUseLabel;
	public Transform SkillButtonFG;
	public SkillInfosUI SkillInfosUI;
	
	public enum SkillButtonType
	{
		Classic = 0,
		Leader = 1,
		Friend = 2,
	}

	/// <summary>
	/// Cached by updateVisual so the info window can show the card name and description later
	/// without the card.
	/// </summary>
	string CardTitle = string.Empty;
	string CardDescr = string.Empty;
	
	bool isAvailable = true;
	/// <summary>
	/// Stays false until the first recast ratio arrives, so the first transition runs its tweens
	/// even when isAvailable already holds the matching value.
	/// </summary>
	bool isAvailableSet = false;
	bool canUseSkill = true;
	
	// skill is considered in use
	// ie: it has been launched and its effect is active
	bool isInUse = false;
	/// <summary>
	/// Seconds until reuse; above zero, the info window formats it into the recast line.
	/// </summary>
	float TimeUntilRecast;
	
	Transform localTransform;
	
	/// <summary>
	/// The slide state the button should have during play; OnPauseGame slides a hidden button in
	/// but puts this back to false so OnResumeGame slides it out again.
	/// </summary>
	bool isVisible;
	
	public bool CanDisplayInfos = false;

	void Start ()
	{
		// Passing null makes updateVisual choose the card from SkillType, and it may deactivate
		// the button.
		updateVisual (null);
		
		localTransform = transform;

		UIManager.GetInstance.OnPauseButtonClickedEvent += OnPauseGame;
		UIManager.GetInstance.OnResumeButtonClickedEvent += OnResumeGame;
	}
	
	void LateUpdate()
	{
		// Copies this button's local position to the separate foreground each frame, so the
		// foreground follows the sliding tween.
		SkillButtonFG.localPosition = localTransform.localPosition;
	}
	

	void refreshPosition ()
	{
		var pos = transform.localPosition;
		if (KjUser.BattleCards.Count == 1 && SkillButtonId == 0) {
			pos.x = 0;
		}
		else if (KjUser.BattleCards.Count == 2 && SkillButtonId == 0) {
			pos.x = -60;
		}
		else if (KjUser.BattleCards.Count == 2 && SkillButtonId == 1) {
			pos.x = 60;
		}

		transform.localPosition = pos;

	}

	public void updateVisual (BaseCard card = null)
	{
		// Leader uses the user's leader card, Friend the friend's leader card (null when there is
		// no friend), Classic uses BattleCards[SkillButtonId]; for example id 2 with two battle
		// cards is out of range and hides the button.
		if (card == null) {
			if (SkillType == SkillButtonType.Leader) {
				card = KjUser.User.LeaderCard;
			}
			else if (SkillType == SkillButtonType.Friend) {
				card = KjUser.Friend != null ? KjUser.Friend.LeaderCard : null;
			}
			else {
				if (SkillButtonId < 0 || SkillButtonId >= KjUser.BattleCards.Count) {
					gameObject.SetActive(false);
					return;
				}
				card = KjUser.BattleCards [SkillButtonId];
			}
		}

		// A missing leader or friend card also hides the button instead of showing stale art.
		if (card == null) {
			gameObject.SetActive(false);
			return;
		}
		
		CardTitle = card.name_jp;
		CardDescr = card.desc_jp;

		MigiIcon.atlas = card.Atlas;
		MigiIcon.spriteName = card.image;
		
		string colorName = string.Empty;
		string bgName = string.Empty;
		string lineName = string.Empty;
		// Only the background name is used here; the color and line names are discarded.
		CardDetail.GetCardSpritenames(card, false, out colorName, out bgName, out lineName);
		BG0.spriteName = bgName;
		
		var str = card.shortDesc;
		// Turns each "¥n" sequence in the short description into a real line break for the label.
		str = str.Replace("¥n", "\n");
		SkillOKLabel.text = str;
	}
	
	public void SetCanUse(bool canUse)
	{
		canUseSkill = canUse;
	}

	public void SetInUseRatio (float inUseRatio)
	{
		// A negative ratio means not in use; the first non-negative ratio after that launches the
		// skill visuals once: a 0.5 s ping-pong pulse on the label and the in-use mask tween.
		if (inUseRatio >= 0 && !isInUse) {
			OnLaunchSkill();
			
			InUseLabel.gameObject.SetActive(true);
			InUseLabel.GetComponent<TweenAlpha>().from = 0;
			InUseLabel.GetComponent<TweenAlpha>().to = 1;
			InUseLabel.GetComponent<TweenAlpha>().duration = 0.5f;
			InUseLabel.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
			InUseLabel.GetComponent<TweenAlpha>().ResetToBeginning();
			InUseLabel.GetComponent<TweenAlpha>().PlayForward();
			
			IsUseMask.gameObject.SetActive(true);
			IsUseMask.GetComponent<TweenAlpha>().ResetToBeginning();
			IsUseMask.GetComponent<TweenAlpha>().PlayForward();
		}
		
		isInUse = inUseRatio >= 0;
		
		if (isInUse) {
			// The mask shows the remaining share, e.g. ratio 0.3 gives fill 0.7; changes of 0.01
			// or less are not written.
			float newAmount = 1 - inUseRatio;
			if (Mathf.Abs(IsUseMask.fillAmount - newAmount) > 0.01f) {
				IsUseMask.fillAmount = newAmount;
			}
		}
		else {
			// Fades the label from its current alpha to 0 in 0.1 s, so ending mid-pulse does not
			// jump.
			InUseLabel.GetComponent<TweenAlpha>().from = InUseLabel.GetComponent<TweenAlpha>().value;
			InUseLabel.GetComponent<TweenAlpha>().to = 0;
			InUseLabel.GetComponent<TweenAlpha>().duration = 0.1f;
			InUseLabel.GetComponent<TweenAlpha>().style = UITweener.Style.Once;
			InUseLabel.GetComponent<TweenAlpha>().ResetToBeginning();
			InUseLabel.GetComponent<TweenAlpha>().PlayForward();
			
			IsUseMask.gameObject.SetActive(false);
		}
	}
	
	public void SetRecastRatio(float newRatio)
	{
		// Below 1 the skill is recasting and the filler shows what is left, e.g. 0.25 gives 0.75;
		// at 1 or more the button becomes available.
		if (newRatio < 1) {
			onBecameUnavailable();
		}
		
		if (newRatio < 1) {
			float newAmount = 1 - newRatio;
			if (Mathf.Abs(RadialFiller.fillAmount - newAmount) > 0.01f) {
				RadialFiller.fillAmount = newAmount;
			}
		}

		if (newRatio >= 1) {
			onBecameAvailable();
		}
	}
	
	public void SetRecastTime(float timeUntilRecast)
	{
		TimeUntilRecast = timeUntilRecast;
	}
	
	void onBecameUnavailable()
	{
		// Returns when already unavailable, so the tweens and the slide-out fire once per
		// transition rather than every call.
		if (isAvailableSet && !isAvailable) {
			return;
		}
		isAvailableSet = true;
		
		isAvailable = false;
		
		RadialFiller.gameObject.SetActive(true);
		RadialFiller.GetComponent<TweenAlpha>().ResetToBeginning();
		RadialFiller.GetComponent<TweenAlpha>().PlayForward();
		
		MakeButtonInvisible();
	}
	
	void onBecameAvailable()
	{
		// Same once-per-transition guard for becoming available.
		if (isAvailableSet && isAvailable) {
			return;
		}
		
		AlphaMask.gameObject.SetActive(true);
		AlphaMask.GetComponent<TweenAlpha>().ResetToBeginning();
		AlphaMask.GetComponent<TweenAlpha>().PlayForward();
		
		MakeButtonVisible();
		
		isAvailableSet = true;
		isAvailable = true;
		
		
		RadialFiller.gameObject.SetActive(false);
	}
	
	public void OnLaunchSkill()
	{
		// Launching slides the button out; onBecameAvailable slides it back.
		MakeButtonInvisible();
	}
	
	void OnClickedSkill()
	{
			// Clicks are ignored while the game is paused.
			if (!PauseManager.GetInstance.IsGamePaused) {
				GameObject.FindObjectOfType<PlayerSkillController>().OnClickedSkill(SkillButtonId);
			}
	}
	
	IEnumerator holdLogic()
	{
		// Real time keeps counting whatever the time scale; a release before 0.2 s stops this
		// coroutine, so only a hold opens the window.
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 0.2f) {
			yield return new WaitForEndOfFrame();
		}

		OnDisplayInfoWindow();
	}
	
	void OnPress()
	{
		if (PauseManager.GetInstance.IsGamePaused) {
			if (CanDisplayInfos) {
				if (UIManager.GetInstance.PauseScreen.GetComponent<PauseScreenUI>().IsOnPauseWindow()) {
					if (!SkillInfosUI.IsDisplayed) {
						// Stopping first keeps a single hold timer running when presses repeat.
						StopAllCoroutines();
						StartCoroutine(holdLogic());
					}
				}
			}
		}
	}
	
	void OnRelease()
	{
		if (SkillInfosUI.IsDisplayed) {
			OnHideInfoWindow();
		}
		// Cancels any pending hold so a short press never opens the window.
		StopAllCoroutines();
	}
	
	string getRecastLine()
	{
		string info = string.Empty;
		// Checked in priority order: unusable, in use, waiting for recast, otherwise available.
		if (!canUseSkill) {
			info = Localization.instance.Get("BattleScreen_PauseWindow_Skill_CanNotUse");
		}
		else if (isInUse) {
			info = Localization.instance.Get("BattleScreen_PauseWindow_Skill_InUse");
		}
		else if (TimeUntilRecast > 0) {
			info = string.Format(Localization.instance.Get("BattleScreen_PauseWindow_Skill_Recast"), TimeUntilRecast);
		}
		else {
			info = Localization.instance.Get("BattleScreen_PauseWindow_Skill_Available");
		}
		return info;
	}
	
	public bool IsVisible {
		get { return isVisible; }
	}
	void MakeButtonVisible()
	{
		isVisible = true;
		// Visible is the reversed slide tween and invisible the forward one.
		GetComponent<TweenPosition>().PlayReverse();
	}
	
	void MakeButtonInvisible()
	{
		isVisible = false;
		GetComponent<TweenPosition>().PlayForward();
	}

	
	void OnDisplayInfoWindow()
	{
		SkillInfosUI.SetInfos(CardTitle, CardDescr, getRecastLine());
		SkillInfosUI.ShowWindow();
	}
	
	void OnHideInfoWindow()
	{
		if (SkillInfosUI.IsDisplayed) {
			SkillInfosUI.HideWindow();
		}
	}

	#region event

	public void OnPauseGame()
	{
		// Slides a hidden button in so it can be held, then restores the flag so resume knows to
		// hide it again.
		if (!isVisible) {
			MakeButtonVisible();
			isVisible = false;
		}
		
		CanDisplayInfos = true;
	}
	
	public void OnResumeGame()
	{
		OnHideInfoWindow();
		
		if (!isVisible) {
			MakeButtonInvisible();
		}
		
		CanDisplayInfos = false;
	}

	#endregion
}
