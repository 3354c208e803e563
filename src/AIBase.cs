using UnityEngine;

/// <summary>
/// An enemy of the runner: its kind, its values from the Enemies table (scaled by the quest), and
/// the hits the player gives it, which build the player's combo and kill it at 0 HP.
/// </summary>
public class AIBase : MonoBehaviour
{
	public enum EnemyTypes
	{
		Parasite,
		Chest,
		Dummy,
		Boss,
		Obstacle,
	}

	public EnemyTypes Type;
	public string EnemyId;

	protected Characteristics characteristics;

	protected virtual void Awake()
	{
		characteristics = GetComponent<Characteristics>();
	}

	/// <summary>
	/// Hit points and attack from the table, times the run's enemy factors.
	/// </summary>
	public void LoadProperties(BaseEnemy infos)
	{
		characteristics.MaxHP = Mathf.Max(Mathf.CeilToInt(infos.hp * LevelData.EnemyHPStart), 1);
		characteristics.SetCurrentHP(characteristics.MaxHP);
		characteristics.STR = Mathf.CeilToInt(infos.atk * LevelData.EnemyAtkStart);
	}

	/// <summary>
	/// A hit from the player or Migi: the damage is taken (and counted), the combo goes up, and
	/// the blow pushes the enemy back.
	/// </summary>
	public void GiveDamageFromPlayer(int damage, bool isRare, float expulseForce)
	{
		if (!characteristics.CanReceiveDamage || characteristics.CurrentHP <= 0)
		{
			return;
		}
		int taken = characteristics.SubHP(damage, isRare);
		Common.MonoSingleton<DistanceManager>.instance.AddDamage(taken);
		if (PlayerCharacteristics.GetInstance != null)
		{
			PlayerCharacteristics.GetInstance.Combo++;
		}
		if (GetComponent<Rigidbody>() != null && !GetComponent<Rigidbody>().isKinematic)
		{
			GetComponent<Rigidbody>().AddForce(new Vector3(expulseForce, 0f, 0f), ForceMode.VelocityChange);
		}
		if (characteristics.CurrentHP <= 0)
		{
			// Enemies die through their EnemyDeathController, obstacles through their ObstacleDeathController.
			if (GetComponent<EnemyDeathController>() != null)
			{
				GetComponent<EnemyDeathController>().ForceDeath(true);
			}
			else
			{
				GetComponent<ObstacleDeathController>().ForceDeath(true);
			}
		}
	}
}
