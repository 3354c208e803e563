// Stand-in for the game's Android activity (the Java side that src reaches through
// com.unity3d.player.UnityPlayer.currentActivity): a plain sign-in and device stand-in. It issues a
// fresh secure ticket for the stored user (or creates one for a new nickname), checks no password,
// registers no push notifications, answers the app's version and packs a purchase's receipt for the
// payment server (each part Base64 in data1..data3). The host registers it with
// AndroidJavaRegistry.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer)).
using System;
using UnityEngine;

public static class UnityPlayer
{
	public static GameActivity currentActivity = new GameActivity();
}

public class GameActivity
{
	// Kept where the activity keeps its preferences, so it survives a restart.
	private const string UserKey = "GameActivity_UserIdPass";
	private const string TransferingNickname = "dummy@#$%";
	public const string AppVersion = "1.0.2";

	public string GetSecureTicket(string[] args)
	{
		string nickname = args[2];
		Debug.Log("[Activity] GetSecureTicket game=" + args[0] + " nickname=" + nickname);
		if (string.IsNullOrEmpty(nickname))
		{
			if (!UserIdPassExist())
			{
				return "{\"result\":\"Error_CannotCreateUser\"}";
			}
		}
		else if (nickname != TransferingNickname || !UserIdPassExist())
		{
			PlayerPrefs.SetString(UserKey, Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		string ticket = Guid.NewGuid().ToString("N");
		return "{\"result\":\"OK\",\"st\":\"" + ticket + "\",\"ua\":\"GameClient/" + AppVersion + " (Android)\"}";
	}

	public bool UserIdPassExist()
	{
		return PlayerPrefs.HasKey(UserKey);
	}

	public void ClearUserInfo()
	{
		Debug.Log("[Activity] ClearUserInfo");
		PlayerPrefs.DeleteKey(UserKey);
		PlayerPrefs.Save();
	}

	public string RegisterPushNotification(string[] args)
	{
		return string.Empty;
	}

	public string GetAppVersion()
	{
		return AppVersion;
	}

	public string EncodeReceipt(string receipt, string signature, string originalData)
	{
		Debug.Log("[Activity] EncodeReceipt");
		return "{\"data1\":\"" + Base64(receipt) + "\",\"data2\":\"" + Base64(signature) + "\",\"data3\":\"" + Base64(originalData) + "\"}";
	}

	private static string Base64(string text)
	{
		return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty));
	}
}
