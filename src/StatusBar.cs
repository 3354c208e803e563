/*
 * Top bar that mirrors KjUser.User. The User setter writes level, currencies, stamina and
 * experience into labels and bars, and Refresh feeds it the current user and name. Start registers
 * the bar as KjUser.StatusBar, which OnDestroy clears, and routes StaminaTimer.StaUpped to
 * ShowStaminaChange, which animates the stamina bar. Escape calls BackButtonClicked, which loads
 * MainMenu only once, guarded by changing.
 */
using UnityEngine;
using System;


public class StatusBar : MonoBehaviour
{
	public UILabel LevelLabel;
	public UIProgressBar ExpBar;
	public UIProgressBar StaminaBar;
	public UILabel GoldLabel;
	public UILabel SilverLabel;
	public UILabel GlassLabel;
	public UILabel StaminaTimerLabel;
	public UILabel NicknameLabel;
	public UILabel StaminaLabel;
	public GameObject JumpTextPrefeb;
	public GameObject HomeButton;
	public GameObject BackButton;
	public StaminaTimer Timer;
	
	public UILabel ExpPercentLabel;
	public UILabel ExpLabel;

	public Action HomeClicked;
	public Action BackClicked;
	
	private bool changing = false;

	public BaseUser User
	{
		set
		{
			LevelLabel.text = value.plv.ToString();
			// "#,0" groups thousands with no decimals; for example, 1234567 shows as "1,234,567"
			// under a culture that uses commas.
			GoldLabel.text = value.money.ToString("#,0");
			SilverLabel.text = value.submoney.ToString("#,0");
			GlassLabel.text = value.submoney2.ToString("#,0");
			// The bar fill is a 0 to 1 ratio; for example, 30 of 60 stamina gives 0.5.
			StaminaBar.value = (float)value.sta / (float)value.max_sta;

			StaminaLabel.text = string.Format("{0}/{1}", value.sta, value.max_sta);

			float exppercent = KjUser.GetExpPercent(value.plv, value.pexp);

			int nextexp = KjUser.GetExp(value.plv, value.pexp);
			int currentexpmax = KjUser.GetExpMax(value.plv);

			ExpBar.value = exppercent;

			ExpPercentLabel.text = string.Format("{0}/{1}", nextexp, currentexpmax);

			ExpLabel.text = KjUser.GetExpMinus(value.plv, value.pexp).ToString();
		}
	}
	
	bool IsBackButtonPressed()
    {
        bool pressed = false;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pressed = true;
		}

        return pressed;
    }

	void Update()
	{
		// After a back press sets changing, Escape is ignored for the rest of this object's life.
		if (!changing)
		{
		    if(IsBackButtonPressed())
		    {
		        BackButtonClicked();
		    }
		}
	}
	
	void OnDestroy()
	{
		KjUser.StatusBar = null;
	}

	void Start()
	{
        KjUser.StatusBar = this;

        UIAnchor anchor = GetComponent<UIAnchor>();
        // With runOnlyOnce off, the anchor keeps repositioning the bar instead of stopping after
        // its first placement.
        anchor.runOnlyOnce = false;
        anchor.enabled = true;

		KjUser.RefreshStatus();

		Timer.StaUpped = (sta,newsta) => ShowStaminaChange(sta,newsta);
	}
	
	private void HomeButtonClicked()
	{
		if (HomeClicked != null)
		{
			HomeClicked();
		}

		if (Application.loadedLevelName != "MainMenu")
		{
			KjSoundMaster.OpenMenu();
			ScreenTransition.LoadLevel("MainMenu", 0.5f);
		}
	}
	
	private void BackButtonClicked()
	{
		if (BackClicked != null)
		{
			BackClicked();
		}


        if (Application.loadedLevelName != "MainMenu")
        {
            KjSoundMaster.CloseMenu();

            if (!changing)
            {
                changing = true;
                ScreenTransition.LoadLevel("MainMenu", 0.5f);
            }
        }
	}
	
	void OnStaminaRecover()
	{
		KjUser.BuyStamina();
	}
	
	public void ShowStaminaChange(int change, int newsta)
	{
		TweenSlider slider = TweenSlider.Begin(StaminaBar.gameObject, 1f);
		// The tween starts from KjUser.User.sta, which still holds the old value because
		// StaminaTimer updates it only after this call.
		slider.From = (float)KjUser.User.sta / (float)KjUser.User.max_sta;
		slider.To = (float)newsta / (float)KjUser.User.max_sta;
		slider.PlayForward();

		StaminaLabel.text = string.Format("{0}/{1}", newsta, KjUser.User.max_sta);

		// Only losses spawn floating text; for example, a change of -5 shows "-5" above the
		// stamina label.
		if (change < 0)
		{
		    GameObject jumpText = Instantiate(JumpTextPrefeb) as GameObject;
		    Common.PrefabController.SetParent(jumpText, StaminaLabel.gameObject);
			
			jumpText.GetComponent<JumpText>().ShowJump(change.ToString());
		}
	}

	public void Refresh()
	{
		if (KjUser.User != null)
		{
			User = KjUser.User;
			NicknameLabel.text = KjUser.User.Name;
		}
	}
}
