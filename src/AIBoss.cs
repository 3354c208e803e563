using UnityEngine;

/// <summary>
/// The boss of a boss stage: it comes down to the ground from where it appears and keeps KeepAhead
/// in front of the player and, once the fight is on, rushes back at them every ChargeInterval seconds
/// until it reaches them;
/// its defeat completes the quest (EnemyDeathController tells the boss phases).
/// </summary>
public class AIBoss : AIBase
{
	public float KeepAhead = 8f;
	public float GroundHeight = 1f;
	public float DescentSpeed = 10f;
	public float ChargeInterval = 4f;
	public float ChargeSpeed = 12f;

	float chargeTimer;
	bool charging;

	void Update()
	{
		PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
		if (player == null || characteristics.CurrentHP <= 0)
		{
			return;
		}
		Vector3 position = transform.position;
		position.y = Mathf.MoveTowards(position.y, GroundHeight, DescentSpeed * Time.deltaTime);
		float front = player.transform.position.x + KeepAhead;
		if (charging)
		{
			position.x -= ChargeSpeed * Time.deltaTime;
			charging = position.x > player.transform.position.x + 1f;
		}
		else
		{
			// Back to its place in front, faster than the player runs.
			if (position.x < front)
			{
				position.x = Mathf.Min(front, position.x + 2f * ChargeSpeed * Time.deltaTime);
			}
			if (BossPhaseManager.GetInstance.GetCurrentPhase() == BossPhaseManager.Phases.Game)
			{
				chargeTimer += Time.deltaTime;
			}
			if (chargeTimer >= ChargeInterval)
			{
				chargeTimer = 0f;
				charging = true;
			}
		}
		transform.position = position;
	}
}
