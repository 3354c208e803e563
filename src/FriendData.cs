using UnityEngine;

/// <summary>
/// Shows a player: nickname, level and the leader card's image.
/// </summary>
public class FriendData : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel LevelLabel;
	public UISprite LeaderCardImage;

	public BaseFriend Friend
	{
		set
		{
			NameLabel.text = value.Name;
			LevelLabel.text = value.Level.ToString();
			LeaderCardImage.gameObject.SetActive(value.LeaderCard != null);
			if (value.LeaderCard != null)
			{
				LeaderCardImage.atlas = value.LeaderCard.Atlas;
				LeaderCardImage.spriteName = value.LeaderCard.image;
			}
		}
	}
}
