using UnityEngine;

/// <summary>
/// The hit-point gauge over an enemy.
/// </summary>
public class EnemyHPGauge : MonoBehaviour
{
	public EnemyHPGaugeUI Gauge;
	public Characteristics Target;

	void Update()
	{
		if (Gauge != null && Target != null && Target.MaxHP > 0)
		{
			Gauge.SetHPRatio((float)Target.CurrentHP / Target.MaxHP);
		}
	}
}
