using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The owned cards as a grid of card tiles, with the number owned and the card box's limit. A
/// tile's CheckOnClick makes a tap select it: the selected tiles are numbered in the order they
/// were chosen, and once MaxSelectCount are chosen the others are frozen. A long press opens the
/// card's detail (the tile's own default). The view (icons, or the cards with their texts) is
/// picked in the ChangeCardViewDialog.
/// </summary>
public class InventoryPanel : MonoBehaviour
{
	public UILabel MessageLabel;
	public UILabel CountLabel;
	public UIGrid Grid;
	public GameObject CardPrefab;
	public ChangeCardViewDialog ViewDialog;
	// Whether a tap selects a tile; the fuse and educate screens turn it on for each tile.
	public bool CheckOnClick = false;
	// 0: no limit.
	public int MaxSelectCount = 0;

	public UIButton ConfirmButton;
	public UILabel MoneyLabel;

	/// <summary>
	/// Called for each tile after its card is set (setting a card drops the tile's CheckChanged
	/// listeners).
	/// </summary>
	public Action<UserCard> CardAdded;
	public Action Confirmed;

	protected List<UserCard> cards = new List<UserCard>();
	int money;

	public string Message
	{
		set { MessageLabel.text = value; }
	}

	public int Money
	{
		get { return money; }
		set
		{
			money = value;
			if (MoneyLabel != null)
			{
				MoneyLabel.text = money.ToString("#,0");
			}
		}
	}

	public bool ConfirmButtonEnabled
	{
		get { return ConfirmButton.isEnabled; }
		set { ConfirmButton.isEnabled = value; }
	}

	public List<UserCard> SelectedCards
	{
		get
		{
			List<UserCard> selected = cards.FindAll(uc => uc.IsSelected);
			selected.Sort((a, b) => a.Tag.Number.CompareTo(b.Tag.Number));
			return selected;
		}
	}

	public int SelectedCardCount
	{
		get { return cards.FindAll(uc => uc.IsSelected).Count; }
	}

	protected virtual void Start()
	{
		if (ViewDialog != null)
		{
			ViewDialog.Changed = ShowView;
		}
		StartCoroutine(SetCardsRoutine());
	}

	IEnumerator SetCardsRoutine()
	{
		if (!KjUser.OwnCardInited)
		{
			CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			yield return StartCoroutine(KjUser.GetUserCardListRoutine());
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		}
		else
		{
			// The screen's initializer sets CardAdded in its Start.
			yield return null;
		}
		SetCards();
	}

	/// <summary>
	/// Builds the tiles again from the owned cards; nothing is selected.
	/// </summary>
	public void SetCards()
	{
		foreach (UserCard uc in cards)
		{
			uc.transform.parent = null;
			Destroy(uc.gameObject);
		}
		cards.Clear();
		for (int i = 0; i < KjUser.OwnCards.Count; i++)
		{
			GameObject go = Instantiate(CardPrefab) as GameObject;
			go.name = string.Format("Card{0:00}", i);
			Common.PrefabController.SetParent(go, Grid.gameObject);
			UserCard uc = go.GetComponent<UserCard>();
			uc.Card = KjUser.OwnCards[i];
			uc.CheckOnClick = CheckOnClick;
			cards.Add(uc);
			if (CardAdded != null)
			{
				CardAdded(uc);
			}
		}
		CountLabel.text = string.Format("{0}/{1}", KjUser.OwnCardCount, KjUser.User.max_cards);
		ShowView();
	}

	/// <summary>
	/// A selected tile numbered tagNumber is being unselected: the later ones move up a number,
	/// and as the limit is no longer reached nothing stays frozen.
	/// </summary>
	public void UpdateSelectedCard(int tagNumber)
	{
		foreach (UserCard uc in cards)
		{
			if (uc.IsSelected && uc.Tag != null && uc.Tag.Number > tagNumber)
			{
				uc.Tag.Number--;
			}
			uc.IsFreezed = false;
		}
	}

	/// <summary>
	/// After a selection: the unselected tiles are frozen while the limit is reached.
	/// </summary>
	public void UpdateUnselectedCard()
	{
		bool full = MaxSelectCount > 0 && SelectedCardCount >= MaxSelectCount;
		foreach (UserCard uc in cards)
		{
			uc.IsFreezed = full;
		}
	}

	public void UnselectAll()
	{
		foreach (UserCard uc in cards)
		{
			uc.IsSelected = false;
		}
	}

	void ShowView()
	{
		bool detail = ViewDialog != null && ViewDialog.ViewType == CardViewType.CardViewByDetail;
		foreach (UserCard uc in cards)
		{
			if (uc.DescLabel != null)
			{
				uc.DescLabel.gameObject.SetActive(detail);
			}
		}
		Grid.maxPerLine = detail ? 2 : 6;
		Grid.cellWidth = detail ? 400f : 120f;
		Grid.Reposition();
	}

	// NGUI handlers.
	void ViewButtonClick()
	{
		KjSoundMaster.OpenMenu();
		ViewDialog.gameObject.SetActive(true);
	}

	void ConfirmButtonClick()
	{
		if (Confirmed != null)
		{
			Confirmed();
		}
	}
}
