/*
 * Drives the login bonus scene. Start takes the bonus stored on KjUser, clears it there, hands it
 * to the today panel, the next panel and the dialog, and slides the today panel in from the right.
 * Confirming the today panel slides to the next panel when a next bonus exists. Otherwise, or
 * after the next panel, Finish either opens the dialog when there are gifts or goes straight to
 * the main menu.
 */
using UnityEngine;

public class LoginBonusInitializer : BaseInitializer
{
#region field and property

	public TodayBonusPanel TadayPanel;
	public NextBonusPanel NextPanel;
	public LoginBonusDialog Dialog;

	BaseLoginBonus loginbonus;

	public BaseLoginBonus LoginBonus
	{
		set
		{
			loginbonus = value;
			NextPanel.LoginBonus = loginbonus;
			TadayPanel.LoginBonus = loginbonus;
			Dialog.LoginBonus = loginbonus;
		}
	}


#endregion

	void Finish()
	{
		// Finish reads loginbonus, so it depends on Start having assigned it.
		if(loginbonus.sum.Count > 0)
		{
			Dialog.Confirmd = delegate {
				CommunicatingPanel.SetPanelActive (true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				ScreenTransition.LoadLevel("MainMenu", 0.2f);
			};
			Dialog.Cancelled = delegate {
				CommunicatingPanel.SetPanelActive (true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				ScreenTransition.LoadLevel("MainMenu", 0.2f);
			};
			
			Dialog.gameObject.SetActive(true);
		}
		else
		{
			CommunicatingPanel.SetPanelActive (true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			ScreenTransition.LoadLevel("MainMenu", 0.2f);
		}
	}

	// Use this for initialization
	void Start ()
	{
		LoginBonus = KjUser.LoginBonus;
		KjUser.LoginBonus = null;
		
		TadayPanel.ConfirmClicked += delegate
		{
			if(loginbonus.NextBonus != null)
			{
				KjSoundMaster.OpenMenu();
				FadeMove(TadayPanel.gameObject,DockType.OutsideLeft);
				FadeMove(NextPanel.gameObject,DockType.Center);
			}
			else
			{
				KjSoundMaster.Decide();
				Finish();
			}
		};
		
		NextPanel.ConfirmClicked += delegate
		{
			KjSoundMaster.Decide();
			Finish();
		};

		Move(TadayPanel.gameObject,DockType.OutsideRight);
		Move(NextPanel.gameObject,DockType.OutsideRight);
		
		FadeMove(TadayPanel.gameObject,DockType.Center);
	}
}
