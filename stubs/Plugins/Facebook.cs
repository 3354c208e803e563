// Stand-in for the Facebook Unity SDK (FB, FBResult, namespace Facebook): nobody is signed in and nothing is
// posted. Init completes at once; every call logs what it was asked ("[FB] Feed ...") and answers its callback
// at once with the error "not signed in". Test-only: with TestSignIn, Login signs in (until Logout) and the
// calls answer without an error (still nothing is sent).
using System.Collections.Generic;
using UnityEngine;

public class FBResult
{
	private readonly string text;
	private readonly string error;

	public FBResult(string text, string error)
	{
		this.text = text;
		this.error = error;
	}

	public string Error { get { return error; } }
	public string Text { get { return text; } }
}

public sealed class FB
{
	// Test-only: Login signs in. False by default.
	public static bool TestSignIn;

	private static bool isInitialized;
	private static bool isLoggedIn;

	public static bool IsInitialized { get { return isInitialized; } }

	public static bool IsLoggedIn { get { return isLoggedIn; } }

	public static void Reset()
	{
		TestSignIn = isInitialized = isLoggedIn = false;
	}

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[FB] Init");
		isInitialized = true;
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] Login scope=" + scope);
		isLoggedIn = TestSignIn;
		Answer(callback);
	}

	public static void Logout()
	{
		Debug.Log("[FB] Logout");
		isLoggedIn = false;
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] AppRequest title=" + title + " message=" + message);
		Answer(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] Feed link=" + link + " linkName=" + linkName + " linkCaption=" + linkCaption
			+ " linkDescription=" + linkDescription + " picture=" + picture);
		Answer(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		string fields = string.Empty;
		if (formData != null) {
			foreach (KeyValuePair<string, string> field in formData) {
				fields += " " + field.Key + "=" + field.Value;
			}
		}
		Debug.Log("[FB] API " + method + " " + query + fields);
		Answer(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData)
	{
		byte[] data = formData.data;
		bool multipart = ((string)formData.headers["Content-Type"]).StartsWith("multipart");
		Debug.Log("[FB] API " + method + " " + query + " " + (multipart ? "(multipart form, " + data.Length + " bytes)" : System.Text.Encoding.UTF8.GetString(data)));
		Answer(callback);
	}

	private static void Answer(Facebook.FacebookDelegate callback)
	{
		if (callback != null) {
			callback(isLoggedIn ? new FBResult("{}", null) : new FBResult(string.Empty, "not signed in"));
		}
	}

	// The SDK's loader component: a platform loader names the platform's IFacebook.
	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract Facebook.IFacebook fb { get; }
	}
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod { POST }

	public interface IFacebook
	{
	}

	public enum IfNotExist { AddNew }

	// Finds (or adds) the SDK's component on its own object, kept across scenes.
	public class FBComponentFactory
	{
		private static GameObject facebookObject;

		public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
		{
			if (facebookObject == null) {
				facebookObject = new GameObject("UnityFacebookSDKPlugin");
				Object.DontDestroyOnLoad(facebookObject);
			}
			T component = facebookObject.GetComponent<T>();
			if (component == null) {
				component = facebookObject.AddComponent<T>();
			}
			return component;
		}
	}

	public class IOSFacebook : MonoBehaviour, IFacebook
	{
	}
}
