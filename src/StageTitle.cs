/*
 * Fades in the current quest stage title, counts a hide timer down in Update and then fades the
 * title out. AutoDisable is held off while the title is shown and is told to disable the object
 * one second after hiding starts.
 */
using UnityEngine;

public class StageTitle : MonoBehaviour
{
	public TweenAlpha AlphaTweener;
	
	public UILabel StageName;
	public UILabel StageTime;
	
	public AutoDisable AutodDisableScript;
	
	bool isActive = false;
	public float AutoHideTimer = 3;
	float timer = 0;
	
	public void DisplayTitle()
	{
		DisplayTitle(AutoHideTimer);
	}

	public void DisplayTitle(float hideTimer)
	{
		gameObject.SetActive(true);
		isActive = true;
		
		StageName.text = KjUser.CurrentQuest.CurrentStage.title;
		StageTime.text = string.Empty;
		
		AlphaTweener.from = 0;
		AlphaTweener.to = 1;
		AlphaTweener.duration = 0.3f;
		AlphaTweener.ResetToBeginning();
		AlphaTweener.PlayForward();
		
		// Keeps the object from being switched off by AutoDisable while the title is up.
		AutodDisableScript.AutoDisableObject = false;
		
		timer = hideTimer;
	}
	
	public void HideTitle()
	{
		// Cleared first so Update stops counting and calls HideTitle only once.
		isActive = false;
		AutodDisableScript.SetTimedDisable(1);
		
		AlphaTweener.from = 1;
		AlphaTweener.to = 0;
		AlphaTweener.ResetToBeginning();
		AlphaTweener.PlayForward();
	}

	void Update()
	{
		if (isActive) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				HideTitle();
			}
		}
	}
}
