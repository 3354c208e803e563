/*
 * Shows the next login bonus. Setting LoginBonus fills the slot and the remaining, sheet-day and
 * total-day counts. A confirm click is forwarded to ConfirmClicked subscribers.
 */
using UnityEngine;
using System;

public class NextBonusPanel : MonoBehaviour
{
#region field and property
	public BonusSlot NextSlot;
	public UILabel RemainLabel;
	public UILabel LoginCountLabel;
	public UILabel TotalLoginCountLabel;
	public UILabel LoginTipLabel;

	BaseLoginBonus loginbonus;
	public BaseLoginBonus LoginBonus
	{
		set
		{
			loginbonus = value;
			
			if(loginbonus == null)
			{
				return;
			}

			NextSlot.Bonus = loginbonus.NextBonus;
			
			// For example, 7 sheet entries with sheet_today at 3 show 4 remaining.
			RemainLabel.text = (loginbonus.sheet.Count - loginbonus.sheet_today).ToString();
			LoginCountLabel.text = loginbonus.sheet_day.ToString();
			TotalLoginCountLabel.text = loginbonus.sum_day.ToString();
		}
	}

	public event Action ConfirmClicked;

#endregion
#region pricate

	void Start () 
	{
		LoginTipLabel.text = Localization.instance.Get ("LOGIN_TIP");
	}


	void ConfirmClick()
	{
		if(ConfirmClicked != null)
		{
			ConfirmClicked();
		}
	}
#endregion
}
