/*
 * Shows one reward in a slot. The setter picks the card or item atlas by type, sets the sprite and
 * a count such as "x3", and activates the slot; null leaves the slot unchanged.
 */
using UnityEngine;

public class TutorialReward : MonoBehaviour {
	public UIAtlas		ItemAtlas;
	public UIAtlas		CardAtlas;
	public UISprite	ContentImage;
	public UILabel		CountLabel;
	BaseReward			reward;

	public BaseReward	BaseReward{
		set{
			reward = value;
			if (reward != null) {
				if (reward.UnionItemType == UnionItemType.Item) {
					ContentImage.atlas = ItemAtlas;
				}
				if(reward.UnionItemType == UnionItemType.Card){
					ContentImage.atlas = CardAtlas;
				}
				ContentImage.spriteName = reward.UnionItemType == UnionItemType.Card ? reward.Card.image : reward.Item.image;
				CountLabel.text = string.Format ("x{0}", reward.Count);
				gameObject.SetActive (true);
			}
		}
	}
}
