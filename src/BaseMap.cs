/// <summary>
/// A map image of a stage, by name (its first letter names its folder: e easy, n normal, h hard).
/// </summary>
public class BaseMap
{
	public string Name;
}
