/*
 * Drives the tutorial overlay: masks over the jump and attack buttons, a full-screen mask, a click
 * animation marker, an explanation panel, and a dialog box with a localized label. Each mode
 * method fades the pieces it needs in or out through setVisible and setInvisible, which pair a
 * 0.2s TweenAlpha with the AutoDisable component. LaunchDialog starts a coroutine that shows
 * DialogKeys one by one for two seconds each, and IsDialogInProcess reports whether that coroutine
 * is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialElementsUI : MonoBehaviour
{
	public Transform		JumpButtonPosition;
	public Transform		AttackButtonPosition;
	public Transform		UIExplanationButtonPosition;
	public GameObject		MaskJumpButton;
	public GameObject		MaskAttackButton;
	public GameObject		MaskFull;
	public GameObject		ClickAnimObj;
	public GameObject		UIExplanationPanel;
	public GameObject		DialogNextIcon;
	public GameObject		DialogMigi;
	public UILabel			DialogMigiLabel;
	
	private bool			isDialogInProcess = false;
	private bool			isInDialogDisplay = false;
	public List<string>		DialogKeys = new List<string>();
	public float			FullMaskAlpha = 0.5f;
	
	/// <summary>
	/// Fades in over 0.2s only if hidden or still fading out; any pending auto-disable is cancelled
	/// so a recent fade-out cannot switch it off again.
	/// </summary>
	private void	setVisible(GameObject target, float alphaTarget = 1)
	{
		if ( ! target.activeSelf || target.GetComponent<AutoDisable>().AutoDisableObject )
		{
			target.GetComponent<AutoDisable>().AutoDisableObject = false;
			TweenAlpha	tween = target.GetComponent<TweenAlpha>();
			tween.from = 0;
			tween.to = alphaTarget;
			tween.duration = 0.2f;
			tween.ResetToBeginning();
			tween.PlayForward();
			target.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fades from alphaTarget down to 0 over 0.2s and deactivates the object 0.3s later, after the
	/// fade ends. Inactive objects are left untouched, and setVisible can cancel the pending
	/// disable.
	/// </summary>
	private void	setInvisible(GameObject target, float alphaTarget = 1)
	{
		if ( target.activeSelf )
		{
			TweenAlpha	tween = target.GetComponent<TweenAlpha>();
			tween.from = alphaTarget;
			tween.to = 0;
			tween.duration = 0.2f;
			tween.ResetToBeginning();
			tween.PlayForward();
			target.GetComponent<AutoDisable>().SetTimedDisable(0.3f);
		}
	}
	
	public void	SetUIExplanationMode()
	{
		this.setVisible(this.UIExplanationPanel);
	}
	
	public void	SetUIExplanationModeSkipButton()
	{
		this.ClickAnimObj.transform.localPosition = this.UIExplanationButtonPosition.localPosition;
		this.setVisible(this.ClickAnimObj);
	}
	
	public void	SetJumpMode(string locKey)
	{
		// The full mask fades out from FullMaskAlpha, its partial opacity, and only the jump
		// button mask is shown.
		this.setInvisible(this.MaskFull, this.FullMaskAlpha);
		this.setVisible(this.MaskJumpButton);
		this.ClickAnimObj.transform.localPosition = this.JumpButtonPosition.localPosition;
		this.setVisible(this.ClickAnimObj);
		this.DialogMigiLabel.text = Localization.instance.Get(locKey);
		this.setVisible(this.DialogMigi);
	}
	
	public void	SetAttackMode(string locKey)
	{
		this.setInvisible(this.MaskFull, this.FullMaskAlpha);
		this.setVisible(this.MaskAttackButton);
		this.ClickAnimObj.transform.localPosition = this.AttackButtonPosition.localPosition;
		this.setVisible(this.ClickAnimObj);
		this.DialogMigiLabel.text = Localization.instance.Get(locKey);
		this.setVisible(this.DialogMigi);
	}
	
	public void	SetDummyMode(string locKey, Vector3 clickWorldPos, bool isNGUIPos = false)
	{
		this.setVisible(this.MaskFull, this.FullMaskAlpha);
		// clickWorldPos is treated as a world point unless isNGUIPos says it is already a UI
		// position; world points are converted through UITextPopUpManager.GetNGUIPos.
		if ( ! isNGUIPos )
			this.ClickAnimObj.transform.position = UITextPopUpManager.GetNGUIPos(clickWorldPos);
		else
			this.ClickAnimObj.transform.position = clickWorldPos;
		this.setVisible(this.ClickAnimObj);
		this.DialogMigiLabel.text = Localization.instance.Get(locKey);
		this.setVisible (this.DialogMigi);
	}
	
	private void	SetDialogMode (string locKey, bool useMask)
	{
		this.isInDialogDisplay = true;
		if ( useMask )
			this.setVisible(this.MaskFull, FullMaskAlpha);
		else
			this.setInvisible (MaskFull, FullMaskAlpha);
		this.setVisible(this.DialogMigi);
		this.DialogMigiLabel.text = Localization.instance.Get(locKey);
		this.isInDialogDisplay = false;
	}
	
	public void	ClearUI()
	{
		this.setInvisible (this.UIExplanationPanel);
		this.setInvisible (this.MaskJumpButton);
		this.setInvisible (this.MaskAttackButton);
		// MaskFull fades from FullMaskAlpha, so its fade starts at the opacity it was shown at.
		this.setInvisible (this.MaskFull, this.FullMaskAlpha);
		this.setInvisible (this.ClickAnimObj);
		this.setInvisible (this.DialogMigi);
	}
	
	private IEnumerator		dialog(bool useMask)
	{
		this.isDialogInProcess = true;
		while ( this.DialogKeys.Count > 0 )
		{
			this.SetDialogMode(this.DialogKeys[0], useMask);
			float	currTime = Time.realtimeSinceStartup;
			// Uses real time since startup, so each line stays up two seconds regardless of
			// Time.timeScale.
			while ( Time.realtimeSinceStartup < currTime + 2f )
			{
				yield return (0);
			}
			// Each key is removed only after it has been shown, so keys appended while the
			// coroutine runs are shown too; the loop ends when the list is empty.
			this.DialogKeys.RemoveAt(0);
		}
		this.isDialogInProcess = false;
	}
	
	public	bool	IsDialogInProcess()
	{
		return (this.isDialogInProcess);
	}
	
	public void		LaunchDialog(bool useMask)
	{
		StartCoroutine( this.dialog(useMask) );	
	}
}
