/*
 * Shows the attack button only for the Common attack style. In tutorial mode it also fades the
 * panel in over 0.2 seconds on start.
 */
using UnityEngine;

public class ActionButtonUI : MonoBehaviour {
	public GameObject JumpButton;
	public GameObject AttackButton;
	public TweenAlpha AlphaTweener;

	public void SetAttackStyle (AttackController.AttackStyle style) {
		if (style == AttackController.AttackStyle.Common) {
			AttackButton.SetActive(true);
		} else {
			AttackButton.SetActive(false);
		}
	}

	void Start () {
		if (TutorialManager.IsInTutorialMode) {
			AlphaTweener.from = 0f;
			AlphaTweener.to = 1f;
			AlphaTweener.animationCurve = null;
			AlphaTweener.style = UITweener.Style.Once;
			AlphaTweener.duration = 0.2f;
			AlphaTweener.ResetToBeginning();
			AlphaTweener.PlayForward();
		}
	}

	/// <summary>
	/// Outside tutorial mode, a finished alpha tween hides the whole object.
	/// </summary>
	public void OnAlphaTweenFinished () {
		if (!TutorialManager.IsInTutorialMode) {
			gameObject.SetActive (false);
		}
	}
}
