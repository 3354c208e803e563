/// <summary>
/// An obstacle: its attack comes from the Obstacles table.
/// </summary>
public class AIObstacle : AIBase
{
	public void LoadProperties(BaseObstacle infos)
	{
		characteristics.STR = infos.atk;
	}
}
