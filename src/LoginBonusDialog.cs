/*
 * Shows a login bonus dialog. Setting LoginBonus fills the login count and the first gift. Either
 * button runs its callback, plays the tween in reverse and destroys the dialog object when that
 * tween finishes.
 */
using UnityEngine;
using System;

public class LoginBonusDialog : MonoBehaviour
{
#region field and property

	public UILabel TitleLabel;
	public UILabel LoginCountLabel;
	public UILabel GiftLabel;
	public UISprite ConfirmButton;
	public UISprite CancelButton;
	public UITweener Tweener;

	public Action Confirmd;
	public Action Cancelled;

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
			
			LoginCountLabel.text = loginbonus.sum_day.ToString();
			// When sum is empty, the gift label keeps whatever text it already had.
			if(loginbonus.sum.Count > 0)
			{
				GiftLabel.text = loginbonus.sum[0].ToString();
			}
		}
	}

	public string Title
	{
		set
		{
			TitleLabel.text = value;
		}
	}
#endregion
#region private
	void CancelClicked()
	{
		if(Cancelled != null)
		{
			Cancelled();
		}
		// Destroy is hooked to onFinished before the reverse play starts, so the object goes away
		// only after the closing animation ends.
		EventDelegate.Add(Tweener.onFinished,delegate{ DestroyObject(gameObject); });
		Tweener.PlayReverse();
		KjSoundMaster.CloseMenu ();
	}


	void OKClicked()
	{
		if(Confirmd != null)
		{
			Confirmd();
		}
		EventDelegate.Add(Tweener.onFinished,delegate{ DestroyObject(gameObject); });
		Tweener.PlayReverse();
		KjSoundMaster.Decide ();
	}
#endregion
}
