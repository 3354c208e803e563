using System;
using UnityEngine;

/// <summary>
/// Picks how the card lists show the cards (its ViewButtons call it); the dialog closes on a pick,
/// and tells the list.
/// </summary>
public class ChangeCardViewDialog : MonoBehaviour
{
	public CardViewType ViewType;
	public Action Changed;

	public void ClickViewButton(CardViewType vtype)
	{
		ViewType = vtype;
		KjSoundMaster.Decide();
		gameObject.SetActive(false);
		if (Changed != null)
		{
			Changed();
		}
	}
}
