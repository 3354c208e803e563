using System.Collections.Generic;

/// <summary>
/// A stage of the Stages table (stage/getStages.php): its title and its map images (maps, comma
/// separated), played in order when sequential, else shuffled; after the last one the run goes on
/// from repeat_from (from 1).
/// </summary>
public class BaseStage
{
	public string title;
	public List<BaseMap> Maps = new List<BaseMap>();
	public int repeat_from = 1;
	public bool is_sequential;

	/// <summary>
	/// The stage of the table, or null when the table does not have it.
	/// </summary>
	public static BaseStage FromTable(string stageId)
	{
		Dictionary<string, string> row;
		if (stageId == null || KjUser.Stages == null || !KjUser.Stages.TryGetValue(stageId, out row))
		{
			return null;
		}
		BaseStage stage = new BaseStage();
		stage.title = BaseEnemy.Value(row, "title");
		foreach (string map in (BaseEnemy.Value(row, "maps") ?? string.Empty).Split(','))
		{
			if (map.Length > 0)
			{
				BaseMap baseMap = new BaseMap();
				baseMap.Name = map;
				stage.Maps.Add(baseMap);
			}
		}
		int.TryParse(BaseEnemy.Value(row, "repeat_from"), out stage.repeat_from);
		stage.is_sequential = BaseEnemy.Value(row, "is_sequential") == "1";
		return stage;
	}
}
