/*
 * Plays a boss-intro sequence through a state machine: wait one second, fade in two sprites, play
 * a slash effect with a white flash, split the sprites apart, then push them away. Each phase's
 * entry handler starts its tweens. The upper sprite's tween callback, or the post-slash coroutine,
 * calls goToNextState, which advances the integer state by one. Reaching End loops back to Wait
 * when Repeat is set; otherwise it clears IsPlaying and deactivates the object. Awake must have
 * registered the states before PlayAnim is called.
 */
using UnityEngine;
using System.Collections;

public class BossStartAnimUI : MonoBehaviour {
	public bool IsPlaying {
		get;
		private set;
	}

	public bool Repeat = false;

	public UISprite WhiteFG;
	public UISprite BossStartUp;
	public UISprite BossStartDown;
	
	public ParticleSystem SlashFX;

	float timer = 0;
	public float SeparatePhaseDuration = 1f;
	public float DisappearPhaseDuration = 1f;
	public float DelayAfterSlash = 0.1f;

	public AnimationCurve SeparateMoveCurve = new AnimationCurve();
	public AnimationCurve DisappearMoveCurve = new AnimationCurve();
	
	public AnimationCurve BGScaleCurve = new AnimationCurve();

	enum BossStartAnimStates {
		Wait,
		FadeIn,
		Slash,
		Separate,
		Disappear,
		End
	}

	StateMachine stateMachine = new StateMachine();

	/// <summary>
	/// Alphas are reset to zero so the sprites stay hidden through the Wait phase. The slash sound
	/// plays here at start, not when the Slash phase is entered.
	/// </summary>
	public void PlayAnim () {
		IsPlaying = true;
		gameObject.SetActive(true);
		// 대기 상태부터 시작
		stateMachine.SetState((int)BossStartAnimStates.Wait);
		Common.SoundMaster.PlaySound("SE/se_SwordSlash");

		BossStartUp.alpha = 0f;
		BossStartDown.alpha = 0f;
		WhiteFG.alpha = 0f;
	}

	// Use this for initialization
	void Awake () {
		// Only Wait has a per-frame update. Every other phase advances through tween callbacks or
		// a coroutine, so the enum order alone defines the sequence.
		stateMachine.AddState((int)BossStartAnimStates.Wait, Enter_Wait, Update_Wait, Dummy_State);

		// 2. 페이드인
		stateMachine.AddState((int)BossStartAnimStates.FadeIn, Enter_FadeIn, Dummy_State, Dummy_State);

		// 3. 슬래시 이펙트
		stateMachine.AddState((int)BossStartAnimStates.Slash, Enter_Slash, Dummy_State, Dummy_State);
		
		// 4. 양옆으로 분리
		stateMachine.AddState((int)BossStartAnimStates.Separate, Enter_Separate, Dummy_State, Dummy_State);
		// 5. 밀려나면서 사라짐
		stateMachine.AddState((int)BossStartAnimStates.Disappear, Enter_Disappear, Dummy_State, Dummy_State);
		// 6. End
		stateMachine.AddState((int)BossStartAnimStates.End, Dummy_State, Dummy_State, Dummy_State);
	}

	void Update () {
		stateMachine.Update();
	}

	/// <summary>
	/// This depends on the enum values being consecutive. For example, from Disappear (4) the next
	/// state is End (5), which becomes Wait (0) when Repeat is true. Without Repeat, the machine is
	/// still set to End.
	/// </summary>
	void goToNextState () {
		var nextState = stateMachine.GetState() + 1;
		if (nextState == (int)BossStartAnimStates.End) {
			if (Repeat) {
				nextState = (int)BossStartAnimStates.Wait;
			} else {
				IsPlaying = false;
				gameObject.SetActive(false);
			}
		} 
		stateMachine.SetState(nextState);
	}

	void Enter_Wait () {
		timer = 0;
	}

	void Update_Wait () {
		timer += Time.deltaTime;
		// The one-second wait is hard-coded and measured in scaled time.
		if (timer >= 1) {
			goToNextState();
		}
	}

	void fadeIn_tweenInit (TweenAlpha alphaTween) {
		alphaTween.from = 0f;
		alphaTween.to = 1f;
		alphaTween.duration = 1f;
		alphaTween.style = UITweener.Style.Once;
		alphaTween.ResetToBeginning();
		alphaTween.PlayForward();
	}

	void Enter_FadeIn () {
		BossStartUp.transform.localPosition = Vector3.zero;
		BossStartDown.transform.localPosition = Vector3.zero;
		fadeIn_tweenInit(BossStartUp.GetComponent<TweenAlpha>());
		fadeIn_tweenInit(BossStartDown.GetComponent<TweenAlpha>());

		// Only the upper sprite's tween drives the transition, since both tweens use the same
		// duration. Clearing the list first keeps handlers from stacking up when the sequence
		// repeats.
		EventDelegate finishedHandler = new EventDelegate(this, "OnTweenFinished");
		BossStartUp.GetComponent<TweenAlpha>().onFinished.Clear();
		BossStartUp.GetComponent<TweenAlpha>().onFinished.Add(finishedHandler);
	}

	void LaunchBGEffect () {
		var flashTween = WhiteFG.GetComponent<TweenAlpha>();
		
		flashTween.from = 0f;
		flashTween.to = 1f;
		flashTween.duration = 0.1f;
		flashTween.animationCurve = BGScaleCurve;
		flashTween.ResetToBeginning();
		flashTween.PlayForward();
	}

	void Enter_Slash () {
		SlashFX.Play();
		LaunchBGEffect();

		// 몇 초 기다렸다가
		// goToNextState하자
		StartCoroutine(waitUntilNextState());
	}

	IEnumerator waitUntilNextState () {
		yield return new WaitForSeconds(DelayAfterSlash);
		goToNextState();
	}

	void separate_tweenInit (TweenPosition posTween, bool invert) {
		posTween.from = Vector3.zero;
		// The opposite signs send the halves in mirrored diagonals: the upper sprite to (-80,-21)
		// and the lower one to (80,21).
		posTween.to = new Vector3(80, 21, 0) * (invert ? -1 : 1);
		posTween.duration = SeparatePhaseDuration;
		posTween.style = UITweener.Style.Once;
		posTween.animationCurve = SeparateMoveCurve;
		posTween.ResetToBeginning();
		posTween.PlayForward();
	}

	void Enter_Separate () {
		separate_tweenInit(BossStartUp.GetComponent<TweenPosition>(), true);
		separate_tweenInit(BossStartDown.GetComponent<TweenPosition>(), false);

		EventDelegate finishedHandler = new EventDelegate(this, "OnTweenFinished");
		BossStartUp.GetComponent<TweenPosition>().onFinished.Clear();
		BossStartUp.GetComponent<TweenPosition>().onFinished.Add(finishedHandler);
		
	}
	void disappear_tweenInit (TweenPosition posTween, bool invert) {
		// Starting from the position the Separate phase left behind avoids a visible jump.
		posTween.from = posTween.transform.localPosition;
		posTween.to = new Vector3(530, -475, 0) * (invert ? -1 : 1);
		posTween.duration = DisappearPhaseDuration;
		posTween.style = UITweener.Style.Once;
		posTween.animationCurve = DisappearMoveCurve;
		posTween.ResetToBeginning();
		posTween.PlayForward();
	}

	void Enter_Disappear () {
		disappear_tweenInit(BossStartUp.GetComponent<TweenPosition>(), true);
		disappear_tweenInit(BossStartDown.GetComponent<TweenPosition>(), false);

		EventDelegate finishedHandler = new EventDelegate(this, "OnTweenFinished");
		BossStartUp.GetComponent<TweenPosition>().onFinished.Clear();
		BossStartUp.GetComponent<TweenPosition>().onFinished.Add(finishedHandler);
	}

	void Dummy_State () {
		
	}

	void OnTweenFinished () {
		goToNextState();
	}
}
