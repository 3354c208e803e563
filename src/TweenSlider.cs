using UnityEngine;

/// <summary>
/// Tweens the value of the slider or progress bar on the object from From to To.
/// </summary>
public class TweenSlider : UITweener
{
	public float From;
	public float To;

	UIProgressBar bar;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (bar == null)
		{
			bar = GetComponent<UIProgressBar>();
		}
		if (bar != null)
		{
			bar.value = Mathf.Lerp(From, To, factor);
		}
	}

	/// <summary>
	/// Gets or adds the tween on the object and starts it forward over the duration; From and To
	/// are set before its first frame.
	/// </summary>
	public static TweenSlider Begin(GameObject go, float duration)
	{
		return UITweener.Begin<TweenSlider>(go, duration);
	}
}
