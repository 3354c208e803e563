/*
 * Static helpers for sharing from the game: a screenshot path, posts through the SocialConnector
 * plugin, and direct URL opens for a tweet, a Line message or an email draft. The SocialConnector
 * calls use either the generic Share or PostMessage with Facebook, Twitter or Line. Only the Line
 * variants and the URL builders escape the text; the other calls pass the text unchanged.
 */
using System;
using System.Text;
using UnityEngine;

public class NxSocialNetwork : MonoBehaviour {

	/// <summary>
	/// CaptureScreenshot writes the file at the end of the frame, so the returned path may not
	/// exist yet when this returns. The path assumes the image lands in persistentDataPath.
	/// </summary>
	public static string takeScreenshot()
	{
		Application.CaptureScreenshot("image.png");
		
		return Application.persistentDataPath + "/image.png";
	}


	public static void SocialConnectorShare(string text)
	{
		SocialConnector.Share(text);
	}

	public static void SocialConnectorShare(string text, string url)
	{
		SocialConnector.Share(text, url);
	}

	public static void SocialConnectorShare(string text, string url, string textureUrl)
	{
		SocialConnector.Share(text, url, textureUrl);
	}


	public static void SocialConnectorShareFacebook(string text)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, text);
	}

	public static void SocialConnectorShareFacebook(string text, string url)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, text, url);
	}

	public static void SocialConnectorShareFacebook(string text, string url, string textureUrl)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, text, url, textureUrl);
	}

	public static void SocialConnectorShareTwitter(string text)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, text);
	}

	public static void SocialConnectorShareTwitter(string text, string url)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, text, url);
	}

	public static void SocialConnectorShareTwitter(string text, string url, string textureUrl)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, text, url, textureUrl);
	}

	public static void SocialConnectorShareLine(string text)
	{
		// Line gets URL-escaped text, so a space becomes +, while url and textureUrl are passed
		// unchanged.
		SocialConnector.PostMessage(SocialConnector.ServiceType.Line, WWW.EscapeURL(text));
	}

	public static void SocialConnectorShareLine(string text, string url)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Line, WWW.EscapeURL(text), url);
	}

	public static void SocialConnectorShareLine(string text, string url, string textureUrl)
	{
		SocialConnector.PostMessage(SocialConnector.ServiceType.Line, WWW.EscapeURL(text), url, textureUrl);
	}

	public static void OpenUrlTwitter(string text)
	{
		// EscapeURL turns spaces into + and & into %26, so the whole text stays one query value.
		String escapedText = WWW.EscapeURL(text);
		Debug.Log(escapedText);

		String tweetUrl = "http://twitter.com/intent/tweet?text=" + escapedText;
		Application.OpenURL(tweetUrl);
	}

	public static void OpenUrlLine(string text)
	{
		// The text is escaped explicitly as UTF-8 and appended directly after the question mark,
		// with no key name.
		String escapedText = WWW.EscapeURL(text, Encoding.UTF8);
		Debug.Log(escapedText);
		
		String lineUrl = "http://line.naver.jp/R/msg/text/?" + escapedText;

		Application.OpenURL(lineUrl);
	}

	public static void OpenUrlMail(string subject, string content)
	{
		// A mail client shows '+' as it is, so spaces go as %20.
		Application.OpenURL("mailto:?" + "subject=" + WWW.EscapeURL(subject).Replace("+", "%20") + "&body=" + WWW.EscapeURL(content).Replace("+", "%20"));		
	}
}
