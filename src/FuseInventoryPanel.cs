using System;
using UnityEngine;

/// <summary>
/// The fuse screen's material list: the base card is shown fixed (it cannot be a material), the
/// cost of the selection, a confirm button and a button that clears the selection.
/// </summary>
public class FuseInventoryPanel : InventoryPanel
{
	public UILabel ConfirmLabel;
	public UILabel CancelLabel;

	public Action Canceled;

	BaseCard fixedCard;

	public string ConfirmButtonLabel
	{
		set { ConfirmLabel.text = value; }
	}

	public string CancelButtonLabel
	{
		set { CancelLabel.text = value; }
	}

	/// <summary>
	/// The tile showing the base card, or null.
	/// </summary>
	public UserCard FixedCardSlot { get; private set; }

	/// <summary>
	/// The base card: its tile is made untouchable; null frees it.
	/// </summary>
	public BaseCard FixedCard
	{
		get { return fixedCard; }
		set
		{
			fixedCard = value;
			if (FixedCardSlot != null)
			{
				FixedCardSlot.DontTouch = false;
				FixedCardSlot = null;
			}
			if (fixedCard != null)
			{
				FixedCardSlot = cards.Find(uc => uc.Card != null && uc.Card.card_uniq_id == fixedCard.card_uniq_id);
				if (FixedCardSlot != null)
				{
					FixedCardSlot.DontTouch = true;
				}
			}
		}
	}

	/// <summary>
	/// The list is built when the base card is chosen.
	/// </summary>
	protected override void Start()
	{
	}

	// NGUI handler: clears the selection.
	void CancelButtonClick()
	{
		KjSoundMaster.Cancel();
		UnselectAll();
		if (Canceled != null)
		{
			Canceled();
		}
	}
}
