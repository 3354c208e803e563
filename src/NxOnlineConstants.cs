/*
 * Holds the game's shared online settings as static fields. Init calls SetGameDependentValues,
 * which each game's subclass implements to fill in URLs, keys and ids. The fields without
 * initializers stay null until that runs.
 */
using UnityEngine;

public abstract class NxOnlineConstants : NxOnlineMonoSingleton<NxOnlineConstants> {

	// common game constants
	public static string GameCientVersion; 
	public static string GameId; 
	public static string ApiUrl; 
	public static string GameServerUrl; 
	public static string GooglePublicKey;
	public static string encryptionKey; 
	public static string ivS; 
	public static string BundleIdPrefix;
	public static string iTunesURL; 
	public static string GooglePlayURL; 
	public static string GoogleGcmSenderId;

	public static string UserAgent = string.Empty;
	public static string dummyVersion = "1.0";
	public static string Nickname = string.Empty;
	/// <summary>
	/// Starts at -1 until something assigns a real id.
	/// </summary>
	public static int UserId = -1;
	public static int ConfirmDelayCount = 40;		// 40[s] - ゲーム開始から遅延でAPIを実行する場合に、待つ秒数の目安
	
	// step number of progress indicator
	public static int IndicatorStep = 6;
	
	public override void Init()
	{
		SetGameDependentValues();
	}

	public abstract void SetGameDependentValues();
}
