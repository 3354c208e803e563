/*
 * Runs the yes and no buttons of a stamina purchase panel inside a MainShop. Yes plays the decide
 * sound, checks that the user can pay 1, shows the loading overlay and starts the stamina recovery
 * request. No closes the shop.
 */
using Common;
using Prime31;
using UnityEngine;

public class BuyStaminaPanel : MonoBehaviour
{
	MainShop shop;

	// Use this for initialization
	void Start()
	{
		// The shop is looked up once here, and both buttons do nothing while it is null.
		shop = GetComponentInParent<MainShop>();
	}

	void StaminaYes()
	{
		KjSoundMaster.Decide();
		if ( shop == null )
			return;

		if (KjUser.CheckMoney(1))
		{
			CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			StartCoroutine(KjUser.RecoverStaminaRoutine());
		}

	}

	void StaminaNo()
	{
		if ( shop == null )
			return;
		shop.CloseButtonClick();
	}
}
