using UnityEngine;

/// <summary>
/// The run's records: the distance (the finished levels plus the current one), kills, civil
/// kills, combos, damage and jumps. A run starts from zero when the runner scene loads.
/// </summary>
public class DistanceManager : Common.MonoSingleton<DistanceManager>
{
	public const string RunnerScene = "Runner00";

	public float CurrentTotalDistance;
	public int CurrentTotalKill;
	public int CivilKills;
	public int CurrentComboCount;
	public int HighestComboCount;
	public int HighestDamage;
	public int CumulatedDamage;
	public int TotalJumps;
	// The player's level when the run was saved.
	public int LastPlayerLevel;

	float finishedLevelsDistance;

	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == RunnerScene)
		{
			finishedLevelsDistance = CurrentTotalDistance = 0f;
			CurrentTotalKill = CivilKills = CurrentComboCount = HighestComboCount = 0;
			HighestDamage = CumulatedDamage = TotalJumps = 0;
		}
	}

	public static void AddJump()
	{
		instance.TotalJumps++;
	}

	/// <summary>
	/// A level is over at the distance x.
	/// </summary>
	public static void AddLevelDistance(float x)
	{
		instance.finishedLevelsDistance += Mathf.Max(x, 0f);
		instance.CurrentTotalDistance = instance.finishedLevelsDistance;
	}

	public static void SetCurrentLevelDistance(float x)
	{
		instance.CurrentTotalDistance = instance.finishedLevelsDistance + Mathf.Max(x, 0f);
	}

	public static void SetCombo(int combo)
	{
		instance.CurrentComboCount = combo;
		instance.HighestComboCount = Mathf.Max(instance.HighestComboCount, combo);
	}

	public void AddDamage(int damage)
	{
		CumulatedDamage += damage;
		HighestDamage = Mathf.Max(HighestDamage, damage);
	}
}
