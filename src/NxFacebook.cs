using UnityEngine;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// NxFacebook: Facebook SDK を利用する
/// </summary>
public class NxFacebook : MonoBehaviour {

	/// <summary>
	/// Init the specified onInitComplete and onHideUnity.
	/// </summary>
	/// <param name="onInitComplete">On init complete.</param>
	/// <param name="onHideUnity">On hide unity.</param>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null){
		// Other FB calls should wait until onInitComplete has fired.
		FB.Init(onInitComplete,onHideUnity);
	}

	/// <summary>
	/// Login the specified callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static void Login(FacebookDelegate callback = null){
		// The game's sharing logs in without initialising the SDK first: initialise, then log in.
		if (!FB.IsInitialized) {
			Init(() => Login(callback));
			return;
		}
		// When a session already exists nothing is called, so the callback never fires; callers
		// must not wait on it in that case.
		if (!FB.IsLoggedIn) {
			FB.Login("publish_actions,user_friends,email", callback); // 名前と顔写真, friends list, email address: 
		}
	}

	/// <summary>
	/// Invites the friend.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void InviteFriend(string title, string message){
		// No callback is given, so the result of the request is never reported back.
		FB.AppRequest(
			message: message,
			title: title
		);
	}

	/// <summary>
	/// Posts the feed.
	/// </summary>
	/// <param name="picture">Picture.</param>
	/// <param name="link">Link.</param>
	/// <param name="linkName">Link name.</param>
	/// <param name="linkCaption">Link caption.</param>
	/// <param name="linkDescription">Link description.</param>
	/// <param name="callback">Callback.</param>
	public static void PostFeed(string picture, string link, string linkName, string linkCaption, string linkDescription, FacebookDelegate callback){
		FB.Feed(
			link: link,
			linkName: linkName,
			linkCaption: linkCaption,
			linkDescription: linkDescription,
			picture: picture,
			mediaSource: string.Empty,
			actionName: string.Empty,
			actionLink: string.Empty,
			reference: string.Empty,
			properties: null,
			callback: callback
		);
	}
	
	/// <summary>
	/// Posts the message.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="callback">Callback.</param>
	public static void PostMessage(string message, FacebookDelegate callback){
		var formData = new WWWForm();
		formData.AddField("message", message);
		FB.API("/me/feed", HttpMethod.POST, callback, formData);
	}

	/// <summary>
	/// Gets the screenshot.
	/// </summary>
	/// <returns>The screenshot.</returns>
	public static byte[] GetScreenshot(){
		var width = Screen.width;
		var height = Screen.height;
		// The texture matches the full screen size, e.g. 1080x1920 gives about 6 MB of RGB24
		// pixels before PNG encoding; no mipmaps are made.
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// ReadPixels copies from the active render target, so this should run after the frame has
		// finished rendering, or the capture may be incomplete.
		tex.Apply();
		byte[] png = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		return png;
	}

	/// <summary>
	/// Posts the photo.
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="message">Message.</param>
	/// <param name="callback">Callback.</param>
	public static void PostPhoto(byte[] image, string message, FacebookDelegate callback){
		var wwwForm = new WWWForm();
		// The bytes are sent as a PNG file under a fixed upload name, so callers should pass PNG
		// data such as the output of GetScreenshot.
		wwwForm.AddBinaryData("image", image, "InteractiveConsole.png");
		wwwForm.AddField("message", message);
		FB.API("/me/photos", HttpMethod.POST, callback, wwwForm);
	}

	/// <summary>
	/// Sets the score.
	/// </summary>
	/// <param name="score">Score.</param>
	/// <param name="callback">Callback.</param>
	public static void SetScore(int score, FacebookDelegate callback = null){
		var query = new Dictionary<string, string>();
		// The score goes into the query as a decimal string, e.g. 1200 becomes "1200".
		query["score"] = score.ToString();
		FB.API("/me/scores", Facebook.HttpMethod.POST, callback, query);
	}

	/// <summary>
	/// Logout this instance.
	/// </summary>
	public static void Logout(){
		FB.Logout();
	}
}
