using UnityEngine;

/// <summary>
/// The boss of a boss stage: it keeps KeepAhead in front of the player while the fight goes on,
/// and its defeat completes the quest (EnemyDeathController tells the boss phases).
/// </summary>
public class AIBoss : AIBase
{
	public float KeepAhead = 12f;

	void Update()
	{
		PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
		if (player == null || characteristics.CurrentHP <= 0)
		{
			return;
		}
		Vector3 position = transform.position;
		position.x = Mathf.Max(position.x, player.transform.position.x + KeepAhead);
		transform.position = position;
	}
}
