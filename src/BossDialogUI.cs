/*
 * Shows one dialog line on the left or right panel with its portrait, typing the text out one
 * character every 0.03 seconds in a coroutine. IsDisplayingText and SkipText are the handshake
 * with BossDialog: the first is true while typing, and setting the second ends typing at once with
 * the full text shown. EnableDialog and DeactivateDialog fade the whole panel in or out over 0.2
 * seconds, and deactivation disables the object after 0.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class BossDialogUI : MonoBehaviour
{
	public TweenAlpha GeneralAlphaTweener;
	public GameObject LeftSide;
	public GameObject RightSide;
	public UITexture PictureLeft;
	public UITexture PictureRight;
	public UILabel LabelLeft;
	public UILabel LabelRight;
	
	public bool IsDisplayingText{ get; private set; }
	public bool SkipText{ get; set; }

	public void SetText(bool isLeftSide, Texture texture, string locKey)
	{
		if (isLeftSide)
		{
			LeftSide.SetActive(true);
			PictureLeft.mainTexture = texture;
			StartCoroutine(displayText(locKey, LabelLeft));
		}else{
			RightSide.SetActive(true);
			PictureRight.mainTexture = texture;
			StartCoroutine(displayText(locKey, LabelRight));
		}
	}

	IEnumerator displayText(string text, UILabel label)
	{
		// Reset here so that a skip requested during an earlier line does not cut this one short.
		SkipText = false;
		IsDisplayingText = true;
		string currentText = string.Empty;

		while (currentText.Length < text.Length && !SkipText)
		{
			currentText += text[currentText.Length];
			label.text = currentText;
			yield return new WaitForSeconds(0.03f);
		}
		label.text = text;
		IsDisplayingText = false;
	}

	public void EnableDialog()
	{
		gameObject.SetActive(true);
		GeneralAlphaTweener.from = 0f;
		GeneralAlphaTweener.to = 1f;
		GeneralAlphaTweener.duration = 0.2f;
		GeneralAlphaTweener.ResetToBeginning();
		GeneralAlphaTweener.PlayForward();
	}

	public void DeactivateDialog()
	{
		GeneralAlphaTweener.from = 1f;
		GeneralAlphaTweener.to = 0f;
		GeneralAlphaTweener.duration = 0.2f;
		GeneralAlphaTweener.ResetToBeginning();
		GeneralAlphaTweener.PlayForward();
		GetComponent<AutoDisable>().SetTimedDisable(0.5f);
	}
}
