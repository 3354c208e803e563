// Stand-in for the Facebook Unity SDK (FB, FBResult, namespace Facebook): nobody is signed in and nothing is
// posted. Init completes at once; every call logs what it was asked ("[FB] Feed ...") and answers its callback
// at once with the error "not signed in".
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
	public static bool IsLoggedIn { get { return false; } }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[FB] Init");
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] Login scope=" + scope);
		NotSignedIn(callback);
	}

	public static void Logout()
	{
		Debug.Log("[FB] Logout");
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] AppRequest title=" + title + " message=" + message);
		NotSignedIn(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		Facebook.FacebookDelegate callback = null)
	{
		Debug.Log("[FB] Feed link=" + link + " linkName=" + linkName + " linkCaption=" + linkCaption
			+ " linkDescription=" + linkDescription + " picture=" + picture);
		NotSignedIn(callback);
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
		NotSignedIn(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData)
	{
		Debug.Log("[FB] API " + method + " " + query + " (form)");
		NotSignedIn(callback);
	}

	private static void NotSignedIn(Facebook.FacebookDelegate callback)
	{
		if (callback != null) {
			callback(new FBResult(string.Empty, "not signed in"));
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
