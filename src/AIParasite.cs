using UnityEngine;

/// <summary>
/// A parasite: once the player comes within SightRange it walks towards them.
/// </summary>
public class AIParasite : AIBase
{
	public float SightRange = 15f;
	public float WalkSpeed = 2f;

	void Update()
	{
		PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
		if (player == null || characteristics.CurrentHP <= 0)
		{
			return;
		}
		float distance = transform.position.x - player.transform.position.x;
		if (distance > 0f && distance < SightRange)
		{
			transform.position += Vector3.left * WalkSpeed * Time.deltaTime;
		}
	}
}
