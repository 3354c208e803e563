using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fuse screen's middle panel: the base card, the material slots (a tap on any opens the
/// material list), what the materials add, the cost and the fuse button. The tip shows while no
/// material is chosen.
/// </summary>
public class FusePanel : MonoBehaviour
{
	public UserCard OriginSlot;
	public List<UserCard> CardSlots = new List<UserCard>();
	public FuseExpBar ExpBar;
	public UILabel CostLabel;
	public UIButton FuseButton;
	public GameObject Tip;

	public Action CardPanelClicked;
	public Action FuseButtonClicked;

	int cost;

	public BaseCard Origin
	{
		get { return OriginSlot.Card; }
		set
		{
			OriginSlot.Card = value;
			ExpBar.Origin = value;
		}
	}

	public int Cost
	{
		get { return cost; }
		set
		{
			cost = value;
			CostLabel.text = cost.ToString("#,0");
		}
	}

	public bool FuseButtonEnabled
	{
		set { FuseButton.isEnabled = value; }
	}

	void Start()
	{
		foreach (UserCard slot in CardSlots)
		{
			slot.Clicked = () =>
			{
				if (CardPanelClicked != null)
				{
					CardPanelClicked();
				}
			};
		}
		ResetTip();
	}

	public void ResetTip()
	{
		Tip.SetActive(CardSlots.TrueForAll(slot => slot.Card == null));
	}

	// NGUI handler.
	void FuseButtonClick()
	{
		if (FuseButtonClicked != null)
		{
			FuseButtonClicked();
		}
	}
}
