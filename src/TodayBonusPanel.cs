/*
 * Shows today's bonus and the bonus sheet. Awake collects the sheet slots, inactive ones included,
 * and setting LoginBonus fills them. Confirm clicks are forwarded to ConfirmClicked.
 */
using UnityEngine;
using System;

public class TodayBonusPanel : MonoBehaviour
{
#region field and property

	public UISprite SheetPanel;
	public BonusSlot TadaySlot;
	public BonusSlot[] Sheet;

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

			TadaySlot.Bonus = loginbonus.TodayBonus;
			
			// Fills only as many slots as both lists allow; 10 entries and 7 slots fill 7.
			for(int i = 0 ; i < Math.Min(loginbonus.sheet.Count,Sheet.Length) ; i++)
			{
				Sheet[i].Bonus = loginbonus.sheet[i];
			}
		}
	}

	public event Action ConfirmClicked;
#endregion
	void Awake()
	{		
		Sheet = SheetPanel.GetComponentsInChildren<BonusSlot>(true);
	}
#region pricate

	void ConfirmClick()
	{	
		if(ConfirmClicked != null)
		{
			ConfirmClicked();
		}
	}
#endregion
}
