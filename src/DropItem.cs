/*
 * Setting Item shows ContentImage with the item's image as its sprite name, or hides the sprite
 * when the value is null.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
	public const int MaxCount = 5;

	public UISprite ContentImage;

	public UserCard Card;

	private BaseItem item;

	public BaseItem Item
	{
		set
		{
			item = value;
			if (item != null)
			{
				ContentImage.gameObject.SetActive(true);
				ContentImage.spriteName = item.image;
			}
			else
			{
				ContentImage.gameObject.SetActive(false);
			}
		}
	}
}
