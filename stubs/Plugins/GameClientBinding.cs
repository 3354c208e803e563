// Stand-in for the game's iOS native bridge (GameClientBinding): answers the app's version. Only
// the iOS branch of NxOnline.GetAppVersion calls it, and the platform here is Android.
public static class GameClientBinding
{
	public static string GetAppVersion()
	{
		return NxOnlineConstants.GameCientVersion;
	}
}
