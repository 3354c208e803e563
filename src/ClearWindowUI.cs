/*
 * Fades in the clear window, then after one second activates each letter in array order,
 * DelayBetweenLetters apart. StopProcess cancels any pending letters and hides the window.
 */
using UnityEngine;
using System.Collections;

public class ClearWindowUI : MonoBehaviour {
	public GameObject ClearWindow;
	public GameObject[] Letters;

	public float DelayBetweenLetters = 0.3f;

	public void LaunchProcess () {
		ClearWindow.SetActive(true);
		ClearWindow.GetComponent<TweenAlpha>().ResetToBeginning();
		ClearWindow.GetComponent<TweenAlpha>().PlayForward();
		StartCoroutine(process());
	}

	public void StopProcess () {
		StopAllCoroutines();
		ClearWindow.SetActive(false);
	}

	IEnumerator process () {
		yield return new WaitForSeconds(1f);
		// With the default 0.3 s delay, letters appear at 1.0, 1.3 and 1.6 seconds.
		for (int i = 0; i < Letters.Length; i++) {
			Letters[i].SetActive(true);
			yield return new WaitForSeconds(DelayBetweenLetters);
		}
	}
}
