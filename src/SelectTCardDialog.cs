/*
 * Lets the player pick which card type to start in the slot recorded earlier. It mirrors the
 * panel's TCards by index.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using SgLib;

public class SelectTCardDialog : BaseDialog
{
	public UITexture MigyTexture;

	void Awake()
	{
		List<TCard> tcards = new List<TCard>();
		MigyTexture.mainTexture = BaseMigy.GetRandomTexture();
		tcards.AddRange(GetComponentsInChildren<TCard>(true));
		CardOpenPanel panel = GetComponentInParent<CardOpenPanel>();
		for(int i = 0; i < tcards.Count; i++)
		{
			// The i-th child here takes the panel's i-th card, so both hierarchies need the same
			// order. This one must not have more entries than the panel.
			BaseTCard card = panel.TCards[i].Card;
			tcards[i].Card = card;
			tcards[i].Clicked = () =>
				{
					ConfirmClicked();
					// A zero count shows the shortage message. Otherwise OK starts the slot only
					// when the currency check passes and a target slot was recorded, and the
					// coroutine runs on the panel.
					if (card.Count > 0)
				{
					KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
					conf.Title = Localization.instance.Get("Common_Dialog_Title");
					conf.Content = Localization.instance.Get("Common_Loupe") + card.Cost + Localization.instance.Get("CardOpen_StartSlot");
					conf.Confirmd = () =>
					{
								if (KjUser.CheckSubMoney2(card.Cost) && CardOpenPanel.StartSlotTarget != null)
						{
							CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
							panel.StartCoroutine(panel.StartSlotRoutine(card.Rare));
						}
					};
				}
				else
				{
					KjConfirmDialog conf = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
					conf.Title = Localization.instance.Get("Common_Dialog_Title");
					conf.Content = Localization.instance.Get("CardOpen_short_Box");
				}
			};
		}
	}

	//SelectTCardを再表示した時に呼ばれます
	public void RefreshInfos()
	{
		List<TCard> tcards = new List<TCard>();
		tcards.AddRange(GetComponentsInChildren<TCard>(true));
		CardOpenPanel panel = GetComponentInParent<CardOpenPanel>();
		for (int i = 0; i < tcards.Count; i++)
		{
			BaseTCard card = panel.TCards[i].Card;
			tcards[i].Card = card;
		}
	}
}
