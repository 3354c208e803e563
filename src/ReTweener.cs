/*
 * Replays the attached UITweener forward from its start each time the object is enabled. A tween
 * last played in reverse is toggled back to forward first.
 */
using UnityEngine;

public class ReTweener : MonoBehaviour
{
	private UITweener Tweener;

	void Start()
	{
		Tweener = GetComponent<UITweener>();
	}

	void OnEnable()
	{
		// OnEnable runs before Start on the first enable, so Tweener is still null then and
		// nothing plays.
		if (Tweener != null)
		{
			if (Tweener.direction == AnimationOrTween.Direction.Reverse)
			{
				Tweener.Toggle();
			}
			Tweener.ResetToBeginning();
			Tweener.PlayForward();
		}
	}
}
