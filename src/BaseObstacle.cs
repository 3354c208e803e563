using System.Collections.Generic;

/// <summary>
/// An obstacle of the Obstacles table (game/getObstacleData.php): its prefab (model) and attack.
/// </summary>
public class BaseObstacle
{
	public string obstacle_id;
	public string model;
	public int atk;

	public BaseObstacle(string obstacleId)
	{
		obstacle_id = obstacleId;
		Dictionary<string, string> row;
		if (obstacleId == null || KjUser.Obstacles == null || !KjUser.Obstacles.TryGetValue(obstacleId, out row))
		{
			return;
		}
		model = BaseEnemy.Value(row, "model");
		int.TryParse(BaseEnemy.Value(row, "atk"), out atk);
	}
}
