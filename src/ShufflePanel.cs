using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle cards of GamePrev, with the shuffle and start buttons.
/// </summary>
public class ShufflePanel : MonoBehaviour
{
	public ShuffleButton ShuffleButton;
	public List<ShuffleCard> BattleCards = new List<ShuffleCard>();
	public UISprite StartButton;
}
