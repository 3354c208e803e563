/*
 * Fills a rank-up popup with the old and new values of max stamina, card capacity and friend
 * capacity. Old values come from KjUser's Last fields and new ones from KjUser.User. Each new
 * value is tinted with IncrementColor when it differs from the old one.
 */
using UnityEngine;

public class RankUpUI : MonoBehaviour
{
	public UILabel RankFrom;
	public UILabel RankTo;

	public UILabel LastStamina;
	public UILabel NewStamina;

	public UILabel LastCardCount;
	public UILabel NewCardCount;

	public UILabel LastFriendCount;
	public UILabel NewFriendCount;

	public Color IncrementColor = new Color();
	
	public void InitLabels()
	{
		// Each new label is reset to white first, so a tint from an earlier rank-up does not
		// remain when the values are now equal.
		NewStamina.color = Color.white;
		LastStamina.text = KjUser.LastStamina.ToString();
		NewStamina.text = KjUser.User.max_sta.ToString();
		if (KjUser.LastStamina != KjUser.User.max_sta)
		{
			NewStamina.color = IncrementColor;
		}

		NewCardCount.color = Color.white;
		LastCardCount.text = KjUser.LastCardCount.ToString();
		NewCardCount.text = KjUser.User.max_cards.ToString();
		if (KjUser.LastCardCount != KjUser.User.max_cards)
		{
			NewCardCount.color = IncrementColor;
		}

		NewFriendCount.color = Color.white;
		LastFriendCount.text = KjUser.LastFriendCount.ToString();
		NewFriendCount.text = KjUser.User.max_friends.ToString();
		if (KjUser.LastFriendCount != KjUser.User.max_friends)
		{
			NewFriendCount.color = IncrementColor;
		}
	}
	
	void OnClickOK()
	{
		// Only hides the popup, so InitLabels must be called again before it is shown next time.
		this.gameObject.SetActive(false);
	}
}
