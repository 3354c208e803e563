/// <summary>
/// A quest of a story or an event.
/// </summary>
public class BaseQuest
{
}
