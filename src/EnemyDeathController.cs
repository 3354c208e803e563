using UnityEngine;

/// <summary>
/// An enemy's death: it is counted (a passer-by as a civil kill, which costs the player hit
/// points), drops its items when it dies a normal death, shows the death effect and goes.
/// </summary>
public class EnemyDeathController : MonoBehaviour
{
	bool dead;

	public void ForceDeath(bool dropItems)
	{
		if (dead)
		{
			return;
		}
		dead = true;
		DistanceManager distance = Common.MonoSingleton<DistanceManager>.instance;
		AIBase ai = GetComponent<AIBase>();
		if (ai != null && ai.Type == AIBase.EnemyTypes.Dummy)
		{
			distance.CivilKills++;
			if (PlayerCharacteristics.GetInstance != null)
			{
				PlayerCharacteristics.GetInstance.OnKilledHuman();
			}
		}
		else
		{
			distance.CurrentTotalKill++;
		}
		if (dropItems && GetComponent<EnemyDropController>() != null)
		{
			GetComponent<EnemyDropController>().Drop();
		}
		if (ResourceLoader.GetInstance != null)
		{
			GameObject fx = ResourceLoader.GetInstance.GetDefaultDeathFX();
			if (fx != null)
			{
				fx.transform.position = transform.position;
			}
		}
		// A beaten boss ends the boss phase while it can still be looked at.
		if (ai is AIBoss && BossPhaseManager.GetInstance != null)
		{
			BossPhaseManager.GetInstance.SetQuestCompleted();
		}
		gameObject.SetActive(false);
	}
}
