using System.Collections.Generic;

/// <summary>
/// An enemy of the Enemies table (game/getEnemyData.php), by its id: its AI kind (below 10 a
/// passer-by, 40 flying, 41 jumping, 50 and up a boss, else a parasite), model, texture, the item
/// it drops, and its hit points and attack.
/// </summary>
public class BaseEnemy
{
	public string enemy_id;
	public int ai;
	public string model;
	public string texture;
	// Head models to pick from, comma-separated.
	public string parasiteHeadModel;
	// The item dropped on death, or null.
	public string drop_item;
	public int hp = 1;
	public int atk;

	public BaseEnemy(string enemyId)
	{
		enemy_id = enemyId;
		Dictionary<string, string> row;
		if (enemyId == null || KjUser.Enemies == null || !KjUser.Enemies.TryGetValue(enemyId, out row))
		{
			return;
		}
		int.TryParse(Value(row, "ai"), out ai);
		model = Value(row, "model");
		texture = Value(row, "texture");
		parasiteHeadModel = Value(row, "parasiteHeadModel");
		drop_item = string.IsNullOrEmpty(Value(row, "drop_item")) ? null : Value(row, "drop_item");
		int.TryParse(Value(row, "hp"), out hp);
		int.TryParse(Value(row, "atk"), out atk);
	}

	internal static string Value(Dictionary<string, string> row, string key)
	{
		string value;
		return row.TryGetValue(key, out value) ? value : null;
	}
}
