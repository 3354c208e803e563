using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle cards of GamePrev (KjUser.BattleCards), with the shuffle and start buttons.
/// </summary>
public class ShufflePanel : MonoBehaviour
{
	public ShuffleButton ShuffleButton;
	public List<ShuffleCard> BattleCards = new List<ShuffleCard>();
	public UISprite StartButton;

	/// <summary>
	/// Shows the dealt cards in their places, an empty place for each missing one.
	/// </summary>
	public void Show()
	{
		for (int i = 0; i < BattleCards.Count; i++)
		{
			BattleCards[i].Card = i < KjUser.BattleCards.Count ? KjUser.BattleCards[i] : null;
		}
	}

	/// <summary>
	/// Draws new cards for those not kept (card/shuffleCards.php with each card's id and keep
	/// flag); the reply is the new hand, and a refused one leaves the hand as it was.
	/// </summary>
	public IEnumerator ShuffleRoutine()
	{
		ShuffleButton.Enabled = false;
		int[] ids = new int[3];
		bool[] keeps = new bool[3];
		for (int i = 0; i < ids.Length && i < BattleCards.Count; i++)
		{
			ids[i] = i < KjUser.BattleCards.Count ? KjUser.BattleCards[i].card_uniq_id : 0;
			keeps[i] = BattleCards[i].KeepButton.Kept;
		}
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ShuffleCards(ids[0], keeps[0], ids[1], keeps[1], ids[2], keeps[2]), (string json) =>
		{
			List<object> cards = JsonHelper.GetEntry(json) as List<object>;
			if (cards != null)
			{
				KjUser.BattleCards = BaseCard.ParseList(cards);
			}
		}));
		Show();
		ShuffleButton.Enabled = true;
	}
}
