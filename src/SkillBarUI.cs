/*
 * Forwards per-skill display updates by index to SkillButtonUI buttons; every method ignores
 * indices outside the list, so callers may pass any int.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBarUI : MonoBehaviour
{

	public List<SkillButtonUI> SkillButtons = new List<SkillButtonUI>();

	public void SetRecastInfo(int index, float ratio, float timeUntilRecast)
	{
		if (index >= 0 && index < SkillButtons.Count)
		{
			SkillButtons[index].SetRecastRatio(ratio);
			SkillButtons[index].SetRecastTime(timeUntilRecast);
		}
	}

	public void OnLaunchSkill(int index)
	{
		if (index >= 0 && index < SkillButtons.Count)
		{
			SkillButtons[index].OnLaunchSkill();
		}
	}

	public void SetInUseRatio(int index, float inUseRatio)
	{
		if (index >= 0 && index < SkillButtons.Count)
		{
			SkillButtons[index].SetInUseRatio(inUseRatio);
		}
	}

	public void SetCanUseInfo(int index, bool canUse)
	{
		if (index >= 0 && index < SkillButtons.Count)
		{
			SkillButtons[index].SetCanUse(canUse);
		}
	}

	public void SetActive(int index, bool isActive)
	{
		if (index >= 0 && index < SkillButtons.Count)
		{
			// This toggles the button's whole GameObject, not just the component.
			SkillButtons[index].gameObject.SetActive(isActive);
		}
	}

}
