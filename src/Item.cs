using UnityEngine;

/// <summary>
/// A power-up on the way: its effect is the number of its item id ("it_000003" is the fourth
/// effect, as ItemEffectUI shows "it_00000" and the number; the tutorial's cure is "it_000001").
/// </summary>
public class Item : MonoBehaviour
{
	public enum ItemElement
	{
		SpeedDown,
		Cure,
		SpeedUp,
		Invincible,
		AttackUp,
		Flying,
		EnableBlock,
		Bomb,
		Magnet,
	}

	public ItemElement Type;

	string itemId;

	public void InitInfos(BaseItem infos)
	{
		if (infos == null)
		{
			return;
		}
		itemId = infos.item_id;
		int number;
		if (itemId != null && itemId.Length > 3 && int.TryParse(itemId.Substring(3), out number))
		{
			Type = (ItemElement)number;
		}
	}

	public string GetItemId()
	{
		return itemId;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
