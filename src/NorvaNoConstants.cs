/// <summary>
/// Constants of the game server's protocol: the tutorial steps that game/saveTutorial.php takes.
/// </summary>
public static class NorvaNoConstants
{
	public enum GameTutorialIndex
	{
		Story
	}
}
