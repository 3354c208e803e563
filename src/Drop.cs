using UnityEngine;

/// <summary>
/// What an enemy drops (a coin or a card), picked up by touch; a magnet pulls it to the player.
/// </summary>
public class Drop : MonoBehaviour
{
	public float MagnetSpeed = 20f;

	protected BaseItem item;

	public virtual void SetItemInfos(BaseItem infos)
	{
		item = infos;
	}

	public string ItemId
	{
		get { return item != null ? item.item_id : null; }
	}

	public void MoveToPlayer()
	{
		PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
		if (player != null)
		{
			transform.position = Vector3.MoveTowards(transform.position, player.transform.position, MagnetSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Picked up: it is counted no more and goes.
	/// </summary>
	public void ForceDeath()
	{
		enabled = false;
		gameObject.SetActive(false);
	}
}
