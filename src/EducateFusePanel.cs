using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The educate screen's main panel: the player's Migi (its type and the levels of its six
/// abilities), the slots of the cards chosen to feed it (a tap on any opens the card list), the
/// cost and the educate button.
/// </summary>
public class EducateFusePanel : MonoBehaviour
{
	public UISprite MigyImage;
	// Strength, vitality, agility, dexterity, intelligence, luck.
	public UILabel[] LvLabels;
	public List<UserCard> CardSlots = new List<UserCard>();
	public UILabel MoneyLabel;
	public UIButton FuseButton;

	public Action CardPanelClicked;
	public Action FuseButtonClicked;
	// The Migi shown has changed: the cost depends on it.
	public Action CurrentMigyChanged;

	public int Money
	{
		set { MoneyLabel.text = value.ToString("#,0"); }
	}

	public bool FuseButtonEnabled
	{
		get { return FuseButton.isEnabled; }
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
		ShowMigy(KjUser.User.Migy);
	}

	void ShowMigy(BaseMigy migy)
	{
		MigyImage.spriteName = migy.AttackStyleImage;
		int[] levels = migy.Levels;
		for (int i = 0; i < LvLabels.Length; i++)
		{
			LvLabels[i].text = levels[i].ToString();
		}
		if (CurrentMigyChanged != null)
		{
			CurrentMigyChanged();
		}
	}

	/// <summary>
	/// Fills the slots with the selected cards in their order; the other slots are emptied.
	/// </summary>
	public void UpdateEducatePanel(List<UserCard> selected)
	{
		for (int i = 0; i < CardSlots.Count; i++)
		{
			CardSlots[i].Card = i < selected.Count ? selected[i].Card : null;
		}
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
