using System.Collections.Generic;

/// <summary>
/// A quest of a story or an event, as story/getStoryDetails.php and getEventDetails.php list
/// them (and game/getSpecialQuests.php gives the free run and the tutorial).
/// </summary>
public class BaseQuest
{
	public string quest_id;
	public string title;
	public int required_stamina;
	public bool Locked;
	public bool Cleard;
	public bool IsNew;
	public AQuest.QuestTypes QuestType;
	public string main_condition;
	public string bonus_condition;
	public BaseUnionItem main_reward;
	public BaseUnionItem bonus_reward;
	public int main_reward_count;
	public int bonus_reward_count;
	// The best score, empty before the first clear.
	public string Best;
	// The scenario before the run, and the one after it.
	public string dialogue_id;
	public string end_dialogue_id;
	// The run's enemy hit points and attack, as factors of the tables' values.
	public float enemy_hp_start = 1f;
	public float enemy_atk_start = 1f;
	// The main objective's goal (its kind is QuestType, reached from below), and the bonus one.
	public int main_value;
	public AQuest.QuestTypes bonus_type;
	public int bonus_value;
	public AQuest.QuestComparators bonus_comparator;
	// The hero's model for the quest; empty for the usual one.
	public string characterModel;
	// The boss (an Enemies row) of a boss stage; empty for a stage of maps.
	public string boss_id;
	public int Level;
	// The quest's stages (Stages table), run one after the other; the current one.
	public List<string> StageIds = new List<string>();
	public string CurrentStageId;
	public BaseStage CurrentStage;

	// Playable and not cleared yet.
	public bool IsOpen
	{
		get { return !Locked && !Cleard; }
	}

	public static BaseQuest DictToObject(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return null;
		}
		BaseQuest quest = new BaseQuest();
		quest.quest_id = JsonHelper.GetString(dict, "quest_id");
		quest.title = JsonHelper.GetString(dict, "title");
		quest.required_stamina = JsonHelper.GetInt(dict, "required_stamina");
		quest.Locked = JsonHelper.GetBool(dict, "locked");
		quest.Cleard = JsonHelper.GetBool(dict, "cleared");
		quest.IsNew = JsonHelper.GetBool(dict, "new");
		quest.QuestType = (AQuest.QuestTypes)JsonHelper.GetInt(dict, "quest_type");
		quest.main_condition = JsonHelper.GetString(dict, "main_condition");
		quest.bonus_condition = JsonHelper.GetString(dict, "bonus_condition");
		quest.main_reward = Reward(dict, "main_reward");
		quest.bonus_reward = Reward(dict, "bonus_reward");
		quest.main_reward_count = JsonHelper.GetInt(dict, "main_reward_count");
		quest.bonus_reward_count = JsonHelper.GetInt(dict, "bonus_reward_count");
		quest.Best = JsonHelper.GetString(dict, "best") ?? string.Empty;
		quest.dialogue_id = JsonHelper.GetString(dict, "dialogue_id");
		quest.end_dialogue_id = JsonHelper.GetString(dict, "end_dialogue_id");
		quest.enemy_hp_start = JsonHelper.GetFloat(dict, "enemy_hp_start");
		quest.enemy_atk_start = JsonHelper.GetFloat(dict, "enemy_atk_start");
		quest.main_value = JsonHelper.GetInt(dict, "main_value");
		quest.bonus_type = (AQuest.QuestTypes)JsonHelper.GetInt(dict, "bonus_type");
		quest.bonus_value = JsonHelper.GetInt(dict, "bonus_value");
		quest.bonus_comparator = (AQuest.QuestComparators)JsonHelper.GetInt(dict, "bonus_comparator");
		quest.characterModel = JsonHelper.GetString(dict, "character_model");
		quest.boss_id = JsonHelper.GetString(dict, "boss_id");
		quest.Level = JsonHelper.GetInt(dict, "level");
		string stages = JsonHelper.GetString(dict, "stage_id");
		if (!string.IsNullOrEmpty(stages))
		{
			quest.StageIds.AddRange(stages.Split(','));
			quest.SetStage(quest.StageIds[0]);
		}
		return quest;
	}

	/// <summary>
	/// The quests of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseQuest> JsonToList(string json)
	{
		List<BaseQuest> quests = new List<BaseQuest>();
		foreach (Dictionary<string, object> dict in JsonHelper.GetEntryList(json))
		{
			quests.Add(DictToObject(dict));
		}
		return quests;
	}

	/// <summary>
	/// On to the next stage of the quest; the last one goes on being played (an endless run).
	/// </summary>
	public void NextStage()
	{
		int index = StageIds.IndexOf(CurrentStageId);
		if (index >= 0 && index + 1 < StageIds.Count)
		{
			SetStage(StageIds[index + 1]);
		}
	}

	void SetStage(string stageId)
	{
		CurrentStageId = stageId;
		CurrentStage = BaseStage.FromTable(stageId);
	}

	static BaseUnionItem Reward(Dictionary<string, object> dict, string key)
	{
		string id = JsonHelper.GetString(dict, key);
		return string.IsNullOrEmpty(id) ? null : new BaseUnionItem(id);
	}
}
