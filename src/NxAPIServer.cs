/*
 * Connects the game to an online platform API in two ways: through calls into the Android activity
 * (secure ticket, stored credentials, GCM push registration) and through form posts to the API
 * server. GetSecureTicket starts a coroutine that calls the activity and parses its JSON reply.
 * The coroutine saves any returned user agent in NxOnlineConstants and reports the ticket or error
 * through getSecureTicketEvent. Most request builders take their headers from NxWWW.AddHeaders and
 * return an in-flight WWW for the caller to yield on. GetUserInfo instead reports through the
 * shared text, error and isDone fields. Instance is assigned in Awake, so callers need the
 * component awake first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using Prime31;

public class NxAPIServer : MonoBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake; a later instance overwrites it.
    /// </summary>
    public static NxAPIServer Instance = null;
    /// <summary>
    /// Receives the ticket and an error code. On a non-OK native result the ticket argument is null
    /// and the code is the result string.
    /// </summary>
    public static event Action<string, string> getSecureTicketEvent;

    static bool appleApnsTokenSentFlag = false;

	void Awake()
	{
		Instance = this;
	}

    void FixedUpdate()
    {
    }


    public void GetSecureTicket(string nickname)
    {
        StartCoroutine(_GetSecureTicket(nickname));
    }

    /// <summary>
    /// There is no yield return before the yield breaks, so the whole body, native call included,
    /// runs inside the StartCoroutine call.
    /// </summary>
    IEnumerator _GetSecureTicket(string nickname)
    {
        string st = null;
        string error = null;

        using ( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            string[] args = new string[]{NxOnlineConstants.GameId, NxOnlineConstants.ApiUrl, nickname};
            string ret = activity.Call<string>("GetSecureTicket", args);

            Dictionary<string, object> dict;
            dict = JsonExtensions.dictionaryFromJson(ret);

            if (Debug.isDebugBuild) Debug.Log("dict.Count=" + dict.Count);
            // Keys are handled in dictionary order, and a non-OK result ends the run at once. So a
            // ua entry seen before it is already stored, while an st or ua entry after it is never
            // read.
            foreach (KeyValuePair<string, object> kvp in dict)
            {
                // The ticket value is masked as *** in debug logs; other values are printed as
                // they are.
                if (Debug.isDebugBuild) Debug.Log("    " + kvp.Key + " : " + (kvp.Key == "st" ? (object)"***" : kvp.Value));
                if (kvp.Key == "result")
                {
                    string resultCode = kvp.Value as string;
                    if (resultCode == "OK")
                    {
                        // OK
                    }
                    else
                    {
                        error = resultCode;
                        getSecureTicketEvent.fire(null, error);
                        yield break;
                    }
                }
                else if (kvp.Key == "st")
                {
                    st = kvp.Value as string;
                }
                else if (kvp.Key == "ua")
                {
                    // Stored globally; GetSecureTicketFromAPIServer and GetUserInfo later send
                    // this value as their User-Agent.
                    NxOnlineConstants.UserAgent = kvp.Value as string;
                }
            }
        }

        // Reached only when no non-OK result was seen, so error is null here. st stays null if the
        // reply had no st key.
        getSecureTicketEvent.fire(st, error);
        yield break;
    }

    /// <summary>
    /// Looks up the current activity afresh on every call and returns the activity's answer on
    /// whether a user id and password are stored.
    /// </summary>
    public bool UserIdPassExist()
    {
        using ( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            bool ret = activity.Call<bool>("UserIdPassExist");
            if (Debug.isDebugBuild) Debug.Log("UserIdPassExist(): " + ret);
            return ret;
        }
    }

    public void ClearUserInfo()
    {
        using ( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("ClearUserInfo");
        }
    }

    /// <summary>
    /// Passes the game server URL and GCM sender id to the activity. A non-empty registration id is
    /// forwarded to NorvaNoServer; an empty string sends nothing.
    /// </summary>
    public void RegisterPushNotification()
    {
        using ( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
            string[] args = new string[]{NxOnlineConstants.GameServerUrl, NxOnlineConstants.GoogleGcmSenderId};
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            string gcmRegistrationId = activity.Call<string>("RegisterPushNotification", args);

            if (Debug.isDebugBuild) Debug.Log("gcmRegistrationId:" + gcmRegistrationId);
            if (!gcmRegistrationId.Equals (string.Empty)) {
                NorvaNoServer.registerGoogleGcm (gcmRegistrationId);
            }
        }
    }

    public WWW GetSecureTicketFromAPIServer(string encryptedData)
    {
        WWWForm form = new WWWForm();
        Hashtable h = form.headers;
        h["User-Agent"] = NxOnlineConstants.UserAgent;
        form.AddField("d", encryptedData);
        byte[] param = form.data;
        WWW ret = new WWW(NxOnlineConstants.ApiUrl + "api/rest/login/" + WWW.EscapeURL("@ticket"), param , h);
        return ret;

    }

    public WWW Login()
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        form.AddField("st", NxWWW.secureTicket);
        form.AddField("g", NxOnlineConstants.GameId);
        byte[] param = form.data;
        WWW ret = new WWW(NxOnlineConstants.ApiUrl + "api/rest/login", param , h);
        return ret;
    }

    public WWW PaymentList()
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        // On iPhone this sends store id 0 with LANG. On every other platform it sends store id 1
        // with LOCALE and COUNTRY, and both branches fix the locale to Japanese.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            form.AddField("STORE_ID", "0");
            form.AddField("LANG", "ja_JP");
        } else {
            form.AddField("STORE_ID", "1");
            form.AddField("LOCALE", "ja_jp");
            form.AddField("COUNTRY", "jp");
        }
        byte[] param = form.data;
        WWW ret = new WWW(NxOnlineConstants.ApiUrl + "api/rest/payment/list", param , h);
        return ret;
    }

    /// <summary>
    /// Does a blocking HttpWebRequest GET rather than returning a WWW, and resets the text, error
    /// and isDone fields first. On success text holds the body and isDone becomes true. On a
    /// WebException only error is set and isDone stays false.
    /// </summary>
    public IEnumerator GetUserInfo()
    {
        text = null;
        error = null;
        isDone = false;

        HttpWebRequest webreq = null;
        HttpWebResponse webres = null;
        string errorCode = null;
        try
        {
            // Build the URL
            webreq = (HttpWebRequest)WebRequest.Create(NxOnlineConstants.ApiUrl + "api/rest/people/" + WWW.EscapeURL("@me") + "/" + WWW.EscapeURL("@self"));
            webreq.Method = "GET";
            // Ticket and game id travel as quoted cookie values, e.g. st="abc"; g="7".
            webreq.Headers.Add("Cookie", "st=\"" + NxWWW.secureTicket + "\"; g=\"" + NxOnlineConstants.GameId + "\"");
            webreq.UserAgent = NxOnlineConstants.UserAgent;
            // Retrieve the response
            webres = (HttpWebResponse)webreq.GetResponse();
        }
        catch(WebException ex)
        {
            // Maps a WebException to a code: 403 gives Error_Forbidden and 500 gives
            // Error_InternalServerError. Any other status, or no response at all, gives
            // Error_Unknown.
            errorCode = "Error_Unknown";
            HttpWebResponse exResponse = ex.Response as HttpWebResponse;
            if (exResponse != null) {
                if (exResponse.StatusCode == HttpStatusCode.Forbidden) {
                    errorCode = "Error_Forbidden";
                } else if (exResponse.StatusCode == HttpStatusCode.InternalServerError) {
                    errorCode = "Error_InternalServerError";
                }
            }

            error = errorCode;
            yield break;
        }

        // The body is decoded as UTF-8 whatever charset the response declares.
        Encoding enc = System.Text.Encoding.UTF8;
        Stream st = webres.GetResponseStream();
        StreamReader sr = new StreamReader(st, enc);
        text = sr.ReadToEnd();
        isDone = true;
        if (Debug.isDebugBuild) Debug.Log("GetUserInfo(): done");
        yield break;
    }

    /// <summary>
    /// On iPhone the whole receipt goes as ENCRYPTED_DATA under store id 0. Elsewhere the receipt
    /// is parsed as JSON, and its optional data1, data2 and data3 values become DATA, DATA2 and
    /// DATA3 under store id 1; absent keys are left out.
    /// </summary>
    public WWW SendReceipt(string transactionReceipt)
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
            form.AddField("STORE_ID", "0");
            form.AddField("ENCRYPTED_DATA", transactionReceipt);
        } else {
            Dictionary<string, object> json = JsonExtensions.dictionaryFromJson(transactionReceipt);

            form.AddField("STORE_ID", "1");
            if(json.ContainsKey("data1")){
                form.AddField("DATA", json["data1"].ToString());
                if(Debug.isDebugBuild) Debug.Log("@@Adding DATA1 : " + json["data1"].ToString());
            }
            if(json.ContainsKey("data2")){
                form.AddField("DATA2", json["data2"].ToString());
                if(Debug.isDebugBuild) Debug.Log("@@Adding DATA2 : " + json["data2"].ToString());
            }
            if(json.ContainsKey("data3")){
                form.AddField("DATA3", json["data3"].ToString());
                if(Debug.isDebugBuild) Debug.Log("@@Adding DATA3 : " + json["data3"].ToString());
            }
        }

        byte[] param = form.data;

        string url = NxOnlineConstants.ApiUrl + "api/rest/payment/charge/" + WWW.EscapeURL("@coin");
        WWW ret = new WWW(url, param , h);
        return ret;
    }

    /// <summary>
    /// Price and count are sent as decimal strings; e.g. unit price 120 and count 2 become "120"
    /// and "2".
    /// </summary>
    public WWW Purchase(string itemCode, string itemName, int itemUnitPrice, int itemCount, string itemDescription)
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        form.AddField("item_cd", itemCode);
        form.AddField("item_name", itemName);
        form.AddField("item_unit_price", itemUnitPrice.ToString());
        form.AddField("item_cnt", itemCount.ToString());
        form.AddField("item_description", itemDescription);

        byte[] param = form.data;

        string url = NxOnlineConstants.ApiUrl + "api/rest/payment/" + WWW.EscapeURL("@me") + "/" + WWW.EscapeURL("@self") + "/" + WWW.EscapeURL("@item");
        if(Debug.isDebugBuild) Debug.Log(url);
        WWW ret = new WWW(url, param , h);
        return ret;
    }

    public WWW ConsumeCoin(string purchaseId)
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        form.AddField("dummy", purchaseId);

        byte[] param = form.data;

        string url = NxOnlineConstants.ApiUrl + "api/rest/payment/" + WWW.EscapeURL("@me") + "/" + WWW.EscapeURL("@self") + "/" + WWW.EscapeURL("@item") + "/" + purchaseId;
        if(Debug.isDebugBuild) Debug.Log(url);
        WWW ret = new WWW(url, param , h);
        return ret;
    }

    public WWW AddCoin(int addCoin)
    {
        WWWForm form = new WWWForm();
        Hashtable h = NxWWW.AddHeaders(form);
        form.AddField("add_coin", addCoin);

        byte[] param = form.data;

        string url = NxOnlineConstants.ApiUrl + "api/rest/payment/" + WWW.EscapeURL("@me") + "/" + WWW.EscapeURL("@self") + "/" + WWW.EscapeURL("@coin");
        if(Debug.isDebugBuild) Debug.Log(url);
        WWW ret = new WWW(url, param , h);
        return ret;
    }

    /// <summary>
    /// Result slots reset and written by GetUserInfo; callers read them after the coroutine
    /// finishes.
    /// </summary>
    public string text;
    public string error;
    public bool isDone;

}
