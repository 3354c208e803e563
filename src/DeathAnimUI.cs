/*
 * Plays a one-shot position tween when launched and hides itself in OnEndMove. Launches made while
 * it is already playing are ignored.
 */
using UnityEngine;

public class DeathAnimUI : MonoBehaviour {
	public TweenPosition posTweener;

	public bool IsPlaying {
		get; private set;
	}

	public void LaunchAnim () {
		if (IsPlaying == false) {
			IsPlaying = true;
			gameObject.SetActive(true);

			posTweener.ResetToBeginning();
			posTweener.PlayForward();
		}
	}

	public void OnEndMove () {
		gameObject.SetActive(false);
		IsPlaying = false;
	}
}
