// Stand-in for NGUI's UITweener: the base of the tweens. An enabled tween moves its factor from 0 to 1 (forward) or
// 1 to 0 (reverse) over `duration` seconds after `delay`, with the engine's frame clock (unscaled when
// ignoreTimeScale), and hands the eased factor to the subclass's OnUpdate. Style Once stops at the end, disables the
// tween and runs onFinished; Loop starts over; PingPong turns around at each end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	// Applied to the factor after `method` when it has keys; null means a straight line.
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mStartTime = 0f;
	float mFactor = 0f;
	// +1 plays forward, -1 plays in reverse.
	float mSign = 1f;

	/// <summary>
	/// Where the tween is, 0 (from) to 1 (to), before easing.
	/// </summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public AnimationOrTween.Direction direction
	{
		get { return (mSign < 0f) ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime) return;

		mFactor += (duration > 0f) ? mSign * delta / duration : mSign;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mSign = -mSign;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mSign = -mSign;
			}
		}

		if (style == Style.Once && ((mSign > 0f && mFactor >= 1f) || (mSign < 0f && mFactor <= 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Disabled before the callbacks, so that a callback may play the tween again.
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Applies the tween at the given factor (0 = from, 1 = to).
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			break;
		case Method.EaseInOut:
			val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
			break;
		}
		if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	/// <summary>
	/// Sets the tweened value for the (eased) factor.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mSign = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Turns the tween around (forward when it is at the start) and plays it.
	/// </summary>
	public void Toggle()
	{
		mSign = (mFactor > 0f) ? -mSign : 1f;
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start of the current direction (from when forward, to when in reverse) and waits out the
	/// delay again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mSign < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>
	/// Makes the current value the tween's `from`.
	/// </summary>
	public virtual void SetStartToCurrentValue() { }

	/// <summary>
	/// Gets (or adds) the tween of type T on the object and sets it to play forward once over duration seconds from
	/// its start. A duration of 0 or less finishes it at once.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
