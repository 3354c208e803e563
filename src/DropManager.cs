using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coins and cards picked up in the run, kept for the save and the result screen. A run starts
/// with none when the runner scene loads.
/// </summary>
public class DropManager : Common.MonoSingleton<DropManager>
{
	public class CoinValues
	{
		public string Id;
		public int Value;
	}

	public class CardValues
	{
		public string Id;
		public int RarityLevel;
	}

	public List<CoinValues> ReceivedCoins = new List<CoinValues>();
	public List<CardValues> ReceivedCards = new List<CardValues>();
	public int CoinObtained;

	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == DistanceManager.RunnerScene)
		{
			ReceivedCoins.Clear();
			ReceivedCards.Clear();
			CoinObtained = 0;
		}
	}

	public void AddMoney(Coin coin)
	{
		CoinObtained += coin.Rate;
		CoinValues values = new CoinValues();
		values.Id = coin.ItemId;
		values.Value = coin.Rate;
		ReceivedCoins.Add(values);
	}

	public void AddCard(Card card)
	{
		if (card.Content == null)
		{
			return;
		}
		CardValues values = new CardValues();
		values.Id = card.Content.card_id;
		values.RarityLevel = card.Content.rare;
		ReceivedCards.Add(values);
	}

	public int GetCardReceivedCount()
	{
		return ReceivedCards.Count;
	}
}
