using UnityEngine;

/// <summary>
/// Tweens the offset of an anchored object from where it stood when the tween first ran.
/// </summary>
public class TweenAnchorOffset : UITweener
{
	public Vector3 from;
	public Vector3 to;

	bool started;
	Vector3 anchor;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (!started)
		{
			started = true;
			anchor = transform.localPosition - from;
		}
		transform.localPosition = anchor + Vector3.Lerp(from, to, factor);
	}
}
