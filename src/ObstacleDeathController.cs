using UnityEngine;

/// <summary>
/// An obstacle's end once the player has run into it: it drops its items when asked, and goes.
/// </summary>
public class ObstacleDeathController : MonoBehaviour
{
	public void ForceDeath(bool dropItems)
	{
		if (dropItems && GetComponent<EnemyDropController>() != null)
		{
			GetComponent<EnemyDropController>().Drop();
		}
		gameObject.SetActive(false);
	}
}
