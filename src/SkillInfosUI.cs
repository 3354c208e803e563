/*
 * Shows a skill info panel with a title, description and recast line. ShowWindow plays the tween
 * forward and activates it; HideWindow plays it back and has AutoDisable deactivate it after 0.5
 * s.
 */
using UnityEngine;

public class SkillInfosUI : MonoBehaviour
{
	public UILabel CardTitleLabel;
	public UILabel CardDescrLabel;
	public UILabel InfoRecastLabel;
	
	public UITweener TweenEffect;

	public bool IsDisplayed { get; private set; }

	public void SetInfos (string cardTitle, string cardDescr, string recastLine)
	{
		CardTitleLabel.text = cardTitle;
		CardDescrLabel.text = cardDescr;
		InfoRecastLabel.text = recastLine;
	}
	
	public void ShowWindow ()
	{
		TweenEffect.PlayForward();
		IsDisplayed = true;

		gameObject.SetActive(true);
	}
	
	public void HideWindow()
	{
		TweenEffect.PlayReverse();
		IsDisplayed = false;
		
		GetComponent<AutoDisable>().SetTimedDisable(0.5f);
	}
}
