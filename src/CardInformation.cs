/*
 * Keeps one static card table, a map of string keys to string-to-string maps, and persists it as
 * JSON under the PlayerPrefs key "CARD_JSON". InitializeCard copies the table from KjUser,
 * SaveCards serializes it, and LoadCards replaces it with whatever was last saved.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CardInformation
{
	private static void InitializedSelf()
	{
		CardInformation.card = new CardInformation.Cards();
	}

	public static void InitializeCard()
	{
		if (CardInformation.card == null)
		{
			CardInformation.InitializedSelf();
		}
		CardInformation.card.cards = KjUser.Cards;
	}

	public static Dictionary<string, Dictionary<string, string>> LoadCards()
	{
		if (CardInformation.card == null)
		{
			CardInformation.InitializedSelf();
		}
		string json = PlayerPrefs.GetString("CARD_JSON", string.Empty);
		// The parsed object replaces the freshly created one, so the wrapper's "cards" field must
		// match what SaveCards wrote.
		CardInformation.card = JsonMapper.ToObject<CardInformation.Cards>(json);
		return CardInformation.card.cards;
	}

	public static void SaveCards()
	{
		if (CardInformation.card == null)
		{
			CardInformation.InitializeCard();
		}
		PlayerPrefs.SetString("CARD_JSON", JsonMapper.ToJson(CardInformation.card));
	}

	private static CardInformation.Cards card = null;

	private class Cards
	{
		public Dictionary<string, Dictionary<string, string>> cards;
	}
}
