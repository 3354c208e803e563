/*
 * Runs the yes and no buttons of the panel that enlarges the card box, with a limit of
 * EXTENSION_MAX_COUNT uses per device. The use count is kept in PlayerPrefs under
 * "ExtensionCount". Yes checks that limit and the user's money, then starts a coroutine that buys
 * ITEM_ID, reloads the user and shows a dialog whose OK closes the parent MainShop. No closes the
 * shop.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Prime31;
using UnityEngine;

public class ExtensionCardPanel : MonoBehaviour
{
	private MainShop shop;

	public UILabel maxCardBoxLabel;
	public UILabel maxCardBoxUpdateLabel;
	public UILabel extensionCountLabel;
	public GameObject ArrowObject;

	/// <summary>
	/// Number of extensions already bought on this device, read in Start and written back after
	/// each purchase is started.
	/// </summary>
	private int ExtensionCount;

	private const string ITEM_ID				= "is_100001";
	private const int EXTENSION_MAX_COUNT		= 10;

	// Use this for initialization
	void Start()
	{
		ExtensionCount = PlayerPrefs.GetInt("ExtensionCount", 0);
		// Shows how many extensions are left; for example, a stored count of 3 shows 7.
		extensionCountLabel.text = string.Format(Localization.instance.Get("Extension_max"), EXTENSION_MAX_COUNT - ExtensionCount);

		shop = GetComponentInParent<MainShop>();
		// At the limit, the before and after capacity labels and the arrow between them are
		// hidden.
		if (ExtensionCount >= EXTENSION_MAX_COUNT)
		{
			maxCardBoxLabel.gameObject.SetActive(false);
			maxCardBoxUpdateLabel.gameObject.SetActive(false);
			ArrowObject.SetActive(false);
		}
		else
		{
			maxCardBoxLabel.text = KjUser.User.max_cards.ToString();
			// Previews the capacity after one extension; for example, max_cards 50 shows 55.
			maxCardBoxUpdateLabel.text = (KjUser.User.max_cards + 5).ToString();
			ArrowObject.SetActive(true);
		}        
	}

	IEnumerator UpgradeExtensionCardRoutine()
	{
		// Waits on the purchase call, which runs on the KjUser singleton; the response is only
		// logged.
		yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
		() =>
		{
			return NorvaNoServerKJ.BuyItemShop(ITEM_ID, 1);
		},
		(string json) =>
		{
			DebugHelper.Log(string.Empty + json);
		}, true));

		// ユーザーデータリロード
		yield return StartCoroutine(KjUser.LoadRoutine());

		// ロード表示オフ
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		var diag = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
		// The dialog's OK uses shop, which ExtensionCardYes has already checked is not null before
		// starting this routine.
		diag.Confirmd = shop.CloseButtonClick;
		diag.Title = Localization.instance.Get("Common_Dialog_Title");
		diag.Content = Localization.instance.Get("CardBoxUpdate");
	}

	void ExtensionCardYes()
	{
		// Reads the stored count rather than the field, so the limit is checked against what
		// PlayerPrefs holds.
		if (PlayerPrefs.GetInt("ExtensionCount") >= EXTENSION_MAX_COUNT)
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
			confirm.Title = Localization.instance.Get("Common_Dialog_Title");
			confirm.Content = Localization.instance.Get("Extension_max_count");
		}
		else
		{
			KjSoundMaster.Decide();
			if (shop == null)
				return;

			if (KjUser.CheckMoney(1))
			{
				CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				StartCoroutine(UpgradeExtensionCardRoutine());
				// The count is raised and saved as soon as the coroutine starts, before the server
				// call has finished.
				ExtensionCount++;
				PlayerPrefs.SetInt("ExtensionCount", ExtensionCount);
			}
		}
	}

	void ExtensionCardNo()
	{
		if (shop == null)
			return;
		shop.CloseButtonClick();
	}
}
