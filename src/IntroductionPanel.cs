using UnityEngine;

public class IntroductionPanel : MonoBehaviour 
{
	public UITweener Tweener;

	public void Show(bool yes)
	{
		if(yes)
		{
			gameObject.SetActive(true);
			Tweener.PlayForward();
		}
		else
		{
			// Deactivates the panel once the reverse tween ends; a show before then plays forward,
			// and the panel stays. The true argument removes the handler after one run, so
			// repeated hides do not stack handlers.
			EventDelegate.Add(Tweener.onFinished, delegate()
			{
				if (Tweener.direction == AnimationOrTween.Direction.Reverse)
				{
					gameObject.SetActive(false);
				}
			}, true);
			Tweener.PlayReverse();
		}
	}
}
