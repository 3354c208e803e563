/*
 * Shows one server slot and handles its buttons. Assigning Slot chooses which child objects show
 * from the status and restarts the local countdown. Update then counts seconds against remain and
 * asks the parent panel to re-read slots once time runs out, and that re-read assigns Slot again.
 * One button records this slot as StartSlotTarget and opens the select dialog. The others run
 * coroutines that buy, skip or collect the slot, then refresh through the panel or load the movie
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Constants;
using Prime31;
using SgLib;
using UnityEngine;

public class TCardSlot : MonoBehaviour
{
	public GameObject Open;
	public GameObject Close;
	public GameObject Empty;
	public UILabel SpeedUpLabel;
	public UILabel GlassLabel;
	public UILabel TimeLabel;
	public UISprite MigiImage;
	public GameObject SpeedUpButton;
	public GameObject FinishButton;

	CardOpenPanel panel;

	/// <summary>
	/// Seconds since the last Slot assignment, measured with realtimeSinceStartup from lasttick.
	/// </summary>
	double elapsedtime = 0;
	double lasttick = 0;

	void Start()
	{
		panel = GetComponentInParent<CardOpenPanel>();
	}

	void FinishButtonClick()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		StartCoroutine(TGachaRoutine());
	}

	void SpeedUpButtonClick()
	{
		if(slot != null)
		{
			KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
			conf.Confirmd = () =>
			{
				StartCoroutine(SkipSlotRoutine());
			};
			conf.Title = Localization.instance.Get("Common_Dialog_Title");
			conf.Content = Localization.instance.Get("Common_Crystal") + slot.skip_cost + Localization.instance.Get("CardOpen_SpeedUp");
		}
	}

	void BoxOpenIconClick()
	{
		// SelectTCardDialog and CardOpenPanel.StartSlotRoutine read this static target, so it must
		// be set before the select dialog's OK.
		CardOpenPanel.StartSlotTarget = slot;
		panel.OpenSelectDialog();
	}

	void ExtensionButtonClick()
	{
		KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		conf.Confirmd = () =>
		{
			StartCoroutine(BuySlotRoutine());
		};
		conf.Title = Localization.instance.Get("Common_Dialog_Title");
		conf.Content = Localization.instance.Get("Common_Crystal") + Slot.cost + Localization.instance.Get("CardOpen_SlotOpen_Dialog");
	}

	string GetTimerText()
	{
		// Rounds the remaining seconds up and shows only the hour, minute and second parts. Remain
		// 3725 with 0.4 elapsed gives ceil(3724.6) = 3725, shown as 01:02:05; whole days are
		// dropped.
		TimeSpan remain = TimeSpan.FromSeconds(Mathf.Ceil(slot.remain - (float)elapsedtime));
		return string.Format(
					Localization.instance.Get("CardOpen_Remain") + "{0:D2}:{1:D2}:{2:D2}",
					remain.Hours, remain.Minutes, remain.Seconds);
	}

	void Update()
	{
		if(slot != null)
		{
			if (slot.status == (int)CARD_STATUS.SLOT_TIMER_MOVE)//タイマー状態の時
			{
				if (slot.remain >= 0)
				{
					// A recheck starts only once the timer is more than half a second past zero:
					// remain 10 with elapsed 10.6 gives -0.6 and triggers it. Until the reply
					// reassigns Slot, this repeats every frame and relies on the panel's running
					// guard.
					if (slot.remain - elapsedtime < -0.5)
					{
						panel.CheckSlots();
					}
					else
					{
						SpeedUpLabel.text = slot.skip_cost + Localization.instance.Get("CardOpen_SpeedUp_Title");
						// elapsedtime is refreshed after the check, so the test above uses the
						// previous frame's value.
						elapsedtime = Time.realtimeSinceStartup - lasttick;
						TimeLabel.text = GetTimerText();
					}
				}
				else//タイマー状態で0以下の時
				{
					// A negative remain from the server means the timer is already over, so the
					// slot is rechecked at once.
					panel.CheckSlots();
				}
			}
		}
	}

	BaseSlot slot;
	public BaseSlot Slot
	{
		set
		{
			slot = value;

			if (slot != null)
			{
				// This label is set for every status; a status not listed below leaves the child
				// objects as they were.
				GlassLabel.text = slot.cost + Localization.instance.Get("CardOpen_SlotOpen");
				switch ((CARD_STATUS)slot.status)
				{
				case CARD_STATUS.SLOT_DISABLE:
					// Hiding the whole object stops its Update until a later assignment shows it
					// again.
					gameObject.SetActive(false);
					break;
				case CARD_STATUS.SLOT_UNLOCK:
					gameObject.SetActive(true);
					Close.SetActive(true);
					Open.SetActive(false);
					Empty.SetActive(false);
					break;
				case CARD_STATUS.SLOT_OPEN:
					gameObject.SetActive(true);
					Close.SetActive(false);
					Open.SetActive(false);
					Empty.SetActive(true);
					break;
				case CARD_STATUS.SLOT_TIMER_MOVE:
					gameObject.SetActive(true);
					Close.SetActive(false);
					Open.SetActive(true);
					Empty.SetActive(false);

					SpeedUpButton.SetActive(true);
					FinishButton.SetActive(false);
					TimeLabel.text = GetTimerText();
					// Rare values 0 to 2 choose the running sprite; any other value keeps the
					// previous sprite name.
					if (slot.rare == 0)
					{
						MigiImage.spriteName = "migi_open_a2";
					}
					else if (slot.rare == 1)
					{
						MigiImage.spriteName = "migi_open_b2";
					}
					else if (slot.rare == 2)
					{
						MigiImage.spriteName = "migi_open_c2";
					}
					break;
				case CARD_STATUS.SLOT_TIMER_FINISH:
					gameObject.SetActive(true);
					Close.SetActive(false);
					Open.SetActive(true);
					Empty.SetActive(false);

					TimeLabel.text = string.Empty;
					SpeedUpButton.SetActive(false);
					FinishButton.SetActive(true);

					// The finished sprites use the 3 suffix for the same rare values.
					if (slot.rare == 0)
					{
						MigiImage.spriteName = "migi_open_a3";
					}
					else if (slot.rare == 1)
					{
						MigiImage.spriteName = "migi_open_b3";
					}
					else if (slot.rare == 2)
					{
						MigiImage.spriteName = "migi_open_c3";
					}
					break;
				}
				// Restarting the count here measures remain from when the server data was applied.
				elapsedtime = 0;
				lasttick = Time.realtimeSinceStartup;
			}
		}
		get
		{
			return slot;
		}
	}

	IEnumerator BuySlotRoutine()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		// Money is subtracted locally before the request, then KjUser.LoadRoutine runs. Whether or
		// not the check passes, the panel re-reads slots at the end.
		if (KjUser.CheckMoney(Slot.cost))
		{
			KjUser.User.money -= Slot.cost;

			yield return MonoSingleton<KjUser>.instance.StartCoroutine(
				KjUser.CallAPIRoutine(() => NorvaNoServerKJ.BuySlot(Slot.slot_id),
					(string json) =>
					{
						DebugHelper.Log("BuySlot" + json);
					}));
			yield return StartCoroutine(KjUser.LoadRoutine());

			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		}
		GetComponentInParent<CardOpenPanel>().CheckSlots();
	}

	void CreateExtensionShop()
	{
		ShopController.CreateShop(UICamera.mainCamera.gameObject, TabMode.CARDBOX_EXTENSION, new Vector3(0f, 0f));
	}

	IEnumerator TGachaRoutine()
	{
		#region TGacha

		// The card list is loaded on demand so that the capacity check below uses a current count.
		if (!KjUser.OwnCardInited)
		{
			yield return StartCoroutine(KjUser.GetUserCardListRoutine());
		}

		if (KjUser.OwnCardCount >= KjUser.User.max_cards)
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

			// When isCardBoxExtension returns true, only an OK dialog appears; otherwise OK opens
			// the extension shop.
			if (KjUser.isCardBoxExtension())
			{
				KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				conf.Title = Localization.instance.Get("Common_Dialog_Title");
				conf.Content = Localization.instance.Get("CardOpen_CardFull");
			}
			else
			{
				KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
				conf.Title = Localization.instance.Get("Common_Dialog_Title");
				conf.Content = Localization.instance.Get("CardOpen_CardFull") + Localization.instance.Get("Common_CardBoxExtension");
				conf.Confirmd = CreateExtensionShop;
			}
		}
		else
		{
			if (slot != null)
			{

				// Stays empty when the result has no purchase_id, and GetTGachaEnd is still called
				// with that value.
				string purchaseID = string.Empty;
				bool drawn = false;
				yield return StartCoroutine(
					KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetTGacha(slot.slot_id),
						(string json) =>
						{
							DebugHelper.Log("GetTGacha : " + json);
							var dict = json.dictionaryFromJson();

							// The slot is recorded as FinishSlotTarget even when the result is
							// false.
							CardOpenPanel.FinishSlotTarget = slot;

							if ((bool)dict["result"])
							{
								drawn = true;
								var entry = dict["entry"] as Dictionary<string, object>;

								var cards = entry["cards"] as List<object>;

								// The drawn cards are stored in CardOpenPanel.ResultCards before
								// the scene change below.
								CardOpenPanel.ResultCards = BaseCard.ParseList(cards);

								if (entry.ContainsKey("purchase_id") && entry["purchase_id"] != null)
								{
									purchaseID = (string)entry["purchase_id"];
								}
							}
						}));
				// A refused collect stays on this screen.
				if (!drawn)
				{
					CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
					yield break;
				}

				yield return StartCoroutine(
					KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetTGachaEnd(purchaseID),
						(string json) =>
						{
							DebugHelper.Log("GetTGachaEnd : " + json);
							var dict = json.dictionaryFromJson();
							if ((bool)dict["result"])
							{
								var entry = dict["entry"] as Dictionary<string, object>;
								if (entry.ContainsKey("card"))
								{
									var JsonCards = entry["card"] as List<object>;
									// The owned card list is replaced only when the end reply
									// carries a card array.
									KjUser.OwnCards = BaseCard.ParseList(JsonCards);
								}
							}
						}));

				yield return StartCoroutine(KjUser.LoadRoutine());

				// This is reached only after both requests and LoadRoutine have finished.
				ScreenTransition.LoadLevel("TGachaMovie2", 0.1f, true, false, null);

			}
		}

		#endregion
	}

	IEnumerator SkipSlotRoutine()
	{
		// On a successful reply, money is set from the server's value rather than subtracted
		// locally. The panel re-reads slots whether or not the check passed.
		if (KjUser.CheckMoney(slot.skip_cost))
		{
			CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

			yield return MonoSingleton<KjUser>.instance.StartCoroutine(
				KjUser.CallAPIRoutine(() => NorvaNoServerKJ.SkipSlot(slot.slot_id),
					(string json) =>
					{
						DebugHelper.Log("SkipSlot : " + json);
						var dict = json.dictionaryFromJson();
						if ((bool)dict["result"])
						{
							var entry = dict["entry"] as Dictionary<string, object>;

							if (entry.ContainsKey("money") && entry["money"] != null)
							{
								KjUser.User.money = int.Parse(entry["money"].ToString());
								KjUser.RefreshStatus();
							}
						}
					}));
		}
		panel.CheckSlots();
	}

}
