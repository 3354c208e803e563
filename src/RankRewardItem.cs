/*
 * Shows one reward item: its count is formatted into the localized RankingItemCount text, and its
 * id becomes a BaseUnionItem for display.
 */
using UnityEngine;

public class RankRewardItem : MonoBehaviour
{
	public UILabel ItemCount;
	public GameObject CardObj;
	public GameObject ItemObj;
	public UnionItem UnionItem;
	private RewardItem rewardItem;
	
	public RewardItem RewardItem
	{
		set
		{
			rewardItem = value;
			ItemCount.text = string.Format(Localization.instance.Get("RankingItemCount"), rewardItem.itemCount);

			UnionItem.Item = new BaseUnionItem(rewardItem.itemID);
		}
	}
}
