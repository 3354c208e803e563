/*
 * Fills one ranking row prefab. The BaseRankData setter writes the score, name, rank, level,
 * attack style sprite and leader card. Rank takes a zero-based slot and sets the object name, the
 * displayed number and its colours.
 */
using UnityEngine;

public class RankData : MonoBehaviour
{
	public UISprite TypeImage;
	public UserCard UserCard;
	public UILabel RLabel;
	public UISprite Image;
	public UILabel ScoreLabel;
	public UILabel NickNameLabel;
	public UILabel RankLabel;
	public UILabel LevelLabel;
	BaseRankData user;

	int rank;
	public int Rank
	{
		set
		{
			rank = value;

			name = "rank_" + rank;
			// Shows the slot plus one, so slot 0 reads 1. Slot 0 is red with Image enabled and the
			// others are white, while the outline colour differs for slots 1, 2, and 3 and up.
			RLabel.text = (rank + 1).ToString();

			if (rank == 1){
				RLabel.effectColor = Color.blue;
			}
			else if (rank == 2){
				RLabel.effectColor = new Color(94/255f, 32/255f, 9/255f);
			}
			else if (rank >= 3){
				RLabel.effectColor = new Color(2/255f, 6/255f, 39/255f);
			}
			
			if (rank == 0)
			{
				Image.enabled = true;
				RLabel.color = Color.red;
			}else{
				Image.enabled = false;
				RLabel.color = Color.white;
			}

		}
	}

	public BaseRankData BaseRankData
	{
		get{ return user; }
		set{
			user = value;
		
		if (user != null)
		{
			ScoreLabel.text = user.score.ToString();
			NickNameLabel.text = user.nickName;
			RankLabel.text = user.rank.ToString();
			if (user.rank <= 3)
				RankLabel.fontSize = 60;
			else
				RankLabel.fontSize = 30;

			LevelLabel.text = user.level.ToString();

			TypeImage.spriteName = user.Migy.AttackStyleImage;

			UserCard.Card = user.LeaderCard;
		}
		}
	}
}
