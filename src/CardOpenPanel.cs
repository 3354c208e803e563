/*
 * Runs the card-open screen: it loads the user's cards and slot states from the server and pushes
 * them into the child TCard and TCardSlot views. Start loads the cards, and each card load chains
 * into CheckSlots, so a refresh re-reads both. The static targets are shared with the slot and
 * dialog classes. A slot sets StartSlotTarget before the select dialog starts StartSlotRoutine,
 * and the collect routine fills ResultCards and FinishSlotTarget.
 */
using SgLib.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;
using Prime31;

public class CardOpenPanel : MonoBehaviour
{
	public SelectTCardDialog SelectTCardDialog;
	public GameObject RookieHelpPanelPrefab;

	RookieHelpPanel rookiehelppanel;

	[HideInInspector]
	public List<TCardSlot> TCardSlots = new List<TCardSlot>();
	[HideInInspector]
	public List<TCard> TCards = new List<TCard>();

	public static BaseSlot StartSlotTarget;
	public static List<BaseCard> ResultCards = new List<BaseCard>();	// 結果を保持する
	public static BaseSlot FinishSlotTarget;

	GameObject selecttcarddiag;

	void Awake()
	{
		// If the help panel fails to instantiate, the tutorial display at the end of
		// CheckSlotsRoutine is skipped.
		GameObject go = Instantiate(RookieHelpPanelPrefab) as GameObject;
		if (go)
		{
			PrefabController.SetParent(go, UICamera.mainCamera.gameObject);
			rookiehelppanel = go.GetComponent<RookieHelpPanel>();
		}

		// Inactive children are included, and the list order follows the hierarchy; server entries
		// map to views by this index.
		TCardSlots.AddRange(GetComponentsInChildren<TCardSlot>(true));
		TCards.AddRange(GetComponentsInChildren<TCard>(true));
	}

	void Start()
	{
		GetUserTCards(true);
	}

	void GetUserTCards(bool isStartLoading)
	{
		// The first load uses an opaque overlay, and later refreshes use a translucent one.
		CommunicatingPanel.SetPanelActive(true, isStartLoading ? CommunicatingPanel.ALPHA_MODE.ALPHA_255 : CommunicatingPanel.ALPHA_MODE.ALPHA_178);
		StartCoroutine(GetUserTCardsRoutine(isStartLoading));
	}

	public void OpenSelectDialog()
	{
		SelectTCardDialog.RefreshInfos();
		SelectTCardDialog.gameObject.SetActive(true);
	}

	public void CheckSlots(bool isStartLoading = false)
	{
		// The running flag drops calls while a check is in progress, so TCardSlot.Update can call
		// this every frame without stacking requests.
		if (!running)
		{
			running = true;
			CommunicatingPanel.SetPanelActive(true, isStartLoading ? CommunicatingPanel.ALPHA_MODE.ALPHA_255 : CommunicatingPanel.ALPHA_MODE.ALPHA_178);
			StartCoroutine(CheckSlotsRoutine(isStartLoading));
		}
	}

	public IEnumerator StartSlotRoutine(int rare)
	{
		// The target's rare is set before the request. After the reply, whether or not it
		// succeeded, cards and slots are reloaded.
		StartSlotTarget.rare = rare;
		yield return MonoSingleton<KjUser>.instance.StartCoroutine(
			KjUser.CallAPIRoutine(() => NorvaNoServerKJ.StartSlot(StartSlotTarget.slot_id, rare),
				(string json) =>
				{
					DebugHelper.Log("StartSlot : " + json);
					var dict = json.dictionaryFromJson();
					if ((bool)dict["result"])
					{
						var entry = dict["entry"] as Dictionary<string, object>;

						if (entry.ContainsKey("submoney2") && entry["submoney2"] != null)
						{
							KjUser.User.submoney2 = int.Parse(entry["submoney2"].ToString());
							KjUser.RefreshStatus();
						}
					}
					GetUserTCards(false);

				}));
	}

	IEnumerator GetUserTCardsRoutine(bool isStartLoading)
	{

		yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(NorvaNoServerKJ.GetUserTCards,
				(string json) =>
				{
					DebugHelper.Log("GetUserTCards(): " + json);
					var list = BaseTCard.JsonToList(json);
					// Cards are filled by index up to the number of TCardType values; positions
					// past the reply's length keep their previous card.
					for (int i = 0; i < Enum.GetValues(typeof(BaseTCard.TCardType)).Length; i++)
					{
						if (i < list.Count)
						{
							TCards[i].Card = list[i];
						}
					}
				}));
		//TCardスロットの情報も取得します
		CheckSlots(isStartLoading);
	}

	bool running;

	IEnumerator CheckSlotsRoutine(bool useFadeOut)
	{


		yield return MonoSingleton<KjUser>.instance.StartCoroutine(
			KjUser.CallAPIRoutine(NorvaNoServerKJ.CheckSlots,
				(string jsonSlot) =>
				{
					DebugHelper.Log("CheckSlots(): " + jsonSlot);

					var slotlist = BaseSlot.JsonToList(jsonSlot);

					// Extra entries on either side are ignored, and a view without a server entry
					// keeps its last state.
					for (int i = 0; i < Math.Min(slotlist.Count, TCardSlots.Count); i++)
					{
						TCardSlots[i].Slot = slotlist[i];
					}
				}));
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		if (useFadeOut)
		{
			ScreenTransition.Instance.ForceFadeOut(0.5f);
		}

		running = false;

		// The flag is cleared after showing the tutorial, so later refreshes skip it.
		if (rookiehelppanel && KjTutorial.NeedCardOpenTutorial)
		{
			rookiehelppanel.Show((int)RookieHelpPanel.Scenes.CardOpen, "tu_boxopen");
			KjTutorial.NeedCardOpenTutorial = false;
		}
	}
}
