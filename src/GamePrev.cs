using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen before a run (the GamePrev scene): the tips and the battle cards to keep or shuffle
/// before the start.
/// </summary>
public class GamePrev : MonoBehaviour
{
	public GameObject TipPanel;
	public ShufflePanel ShufflePanel;

	/// <summary>
	/// Deals the battle cards when none are dealt yet (a save deals the next run's), shows them,
	/// and lets them be shuffled.
	/// </summary>
	IEnumerator Start()
	{
		if (KjUser.BattleCards.Count == 0)
		{
			yield return KjUser.instance.StartCoroutine(KjUser.Get3CardsRoutine());
		}
		ShufflePanel.Show();
		ShufflePanel.ShuffleButton.Enabled = true;
	}

	/// <summary>
	/// The start button, once the cards are dealt and no shuffle is on its way (in the first-run
	/// tutorial, once the tutorial allows it): with the quest's stamina, the run starts.
	/// </summary>
	void StartButtonClick()
	{
		if (!ShufflePanel.ShuffleButton.Enabled || (KjTutorial.IsNeedTutorial() && !KjTutorial.isStartable))
		{
			return;
		}
		KjSoundMaster.Decide();
		if (KjUser.CheckStamina(KjUser.CurrentQuest))
		{
			ShufflePanel.ShuffleButton.Enabled = false;
			StartCoroutine(StartRoutine());
		}
	}

	/// <summary>
	/// Spends the quest's stamina (stamina/consumeStamina.php; the reply's stamina is the new
	/// value), sets the run up with the player's and the helper's Migi and loads the runner. A
	/// refused reply stays here.
	/// </summary>
	IEnumerator StartRoutine()
	{
		bool consumed = false;
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ConsumeStamina(KjUser.CurrentQuest.required_stamina), (string json) =>
		{
			Dictionary<string, object> entry = JsonHelper.GetEntry(json) as Dictionary<string, object>;
			if (entry != null)
			{
				KjUser.User.sta = JsonHelper.GetInt(entry, "stamina");
				KjUser.RefreshStatus();
				consumed = true;
			}
		}));
		if (!consumed)
		{
			ShufflePanel.ShuffleButton.Enabled = true;
			yield break;
		}
		LevelData.ResetValues();
		LevelData.LoadPlayerCharacs(KjUser.User.Migy);
		LevelData.LoadFriendCharacs(KjUser.Friend != null ? KjUser.Friend.Migy : null);
		LevelData.IsBossMode = !string.IsNullOrEmpty(KjUser.CurrentQuest.boss_id);
		LevelData.BossId = KjUser.CurrentQuest.boss_id ?? string.Empty;
		ScreenTransition.LoadLevel(DistanceManager.RunnerScene);
	}
}
