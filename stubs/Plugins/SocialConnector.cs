// Stand-in for SocialConnector (the native share sheet plugin): nothing is shared; each call logs what it
// was asked ("[SocialConnector] Share text=...").
using UnityEngine;

public class SocialConnector
{
	public enum ServiceType { Twitter, Facebook, Line }

	public static void Share(string text)
	{
		Debug.Log("[SocialConnector] Share text=" + text);
	}

	public static void Share(string text, string url)
	{
		Debug.Log("[SocialConnector] Share text=" + text + " url=" + url);
	}

	public static void Share(string text, string url, string textureUrl)
	{
		Debug.Log("[SocialConnector] Share text=" + text + " url=" + url + " textureUrl=" + textureUrl);
	}

	public static void PostMessage(ServiceType type, string message)
	{
		Debug.Log("[SocialConnector] PostMessage " + type + " message=" + message);
	}

	public static void PostMessage(ServiceType type, string message, string url)
	{
		Debug.Log("[SocialConnector] PostMessage " + type + " message=" + message + " url=" + url);
	}

	public static void PostMessage(ServiceType type, string message, string url, string textureUrl)
	{
		Debug.Log("[SocialConnector] PostMessage " + type + " message=" + message + " url=" + url + " textureUrl=" + textureUrl);
	}
}
