/*
 * Builds and starts HTTP POST requests to the game server and pulls values out of its JSON
 * replies. Every request creates a WWWForm, gets a header table from NxWWW.AddHeaders, adds its
 * fields, and constructs a WWW from the form bytes. Most URLs carry NxWWW.sessionId as a query
 * parameter, so a session must exist before those calls; Login instead sends NxWWW.secureTicket.
 * Many payloads are query-style text encrypted with EncryptRJ256 under the shared key and IV from
 * NxOnlineConstants and sent in field "d". CallGameServerAPI centralises that path and records
 * each call with NorvaNoAPIRecover. Callers receive the live WWW, wait on it themselves, and then
 * read the reply with the JSON helpers, which search through nested "entry" objects.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System;

using Prime31;
 
public class NorvaNoServer : MonoBehaviour
{

	public NorvaNoServer ()
	{
	}

	/// <summary>
	/// Encrypts data into field "d" and posts it to GameServerUrl + "/api/" + api. For example, api
	/// "payment/addSubmoney.php" becomes .../api/payment/addSubmoney.php?session=&lt;id&gt;. The
	/// api name, the plain data and the request are passed to NorvaNoAPIRecover.AddLastRequest
	/// before the request is returned, so the record is made while the request is still in flight.
	/// </summary>
	public static WWW CallGameServerAPI (string api, string data)
	{
		WWWForm form = new WWWForm ();
		// AddHeaders receives the form before any field is added, and the table it returns goes to
		// the WWW constructor.
		Hashtable headers = NxWWW.AddHeaders (form);

		form.AddField ("d", EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, data));
		// form.data is read only after every field is added, so the body includes all of them.
		byte[] GenericPost = form.data;

		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "/api/" + api + "?session=" + NxWWW.sessionId, GenericPost, headers);
		NorvaNoAPIRecover.AddLastRequest (api, data, www);
		
		return www;
	}

	/// <summary>
	/// Used by endpoints that take no parameters; the text "dummy_field=1" is encrypted as the
	/// payload.
	/// </summary>
	public static WWW CallGameServerAPI (string api)
	{
		return CallGameServerAPI (api, "dummy_field=1");
	}
	
	/// <summary>
	/// Authenticates with the secure ticket and the game id, and puts no session in the URL. The os
	/// field is "0" on iOS, "1" on Android and "2" on every other platform, the editor included.
	/// </summary>
	public WWW Login ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
				
		form.AddField ("st", NxWWW.secureTicket);
		form.AddField ("g", NxOnlineConstants.GameId);
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			form.AddField ("os", "0");
		} else if (Application.platform == RuntimePlatform.Android) {
			form.AddField ("os", "1");
		} else {
			form.AddField ("os", "2");
		}
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "api/login/login.php", GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Posts only a placeholder field, so the session query parameter is the only per-player value
	/// this request sends.
	/// </summary>
	public static WWW LoginBonus ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getLoginBonus.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public WWW GetItemInfo (string item_id)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("item_id", item_id);
	
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getItemInfo.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Puts encryptedData into "d" exactly as given. Unlike CallGameServerAPI this method does not
	/// encrypt, so any encoding the server expects must be applied by the caller.
	/// </summary>
	public static WWW SaveData (string encryptedData)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("d", encryptedData);
	
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "save.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public WWW GetUserItems ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getUserItems.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public WWW GetUserItem (string item_id)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("item_id", item_id);
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getUserItem.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// count is sent as an integer form field. ConsumeUserItem and AddUserItem build identical
	/// bodies and differ only in the endpoint they post to.
	/// </summary>
	public WWW ConsumeUserItem (string item_id, int count)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("item_id", item_id);
		form.AddField ("count", count);
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "consumeUserItem.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public WWW AddUserItem (string item_id, int count)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("item_id", item_id);
		form.AddField ("count", count);
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "addUserItem.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// json goes into "d" as plain text, not through EncryptRJ256 as in CallGameServerAPI.
	/// </summary>
	public WWW SetParams (string json)
	{

		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("d", json);
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "setParams.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public WWW GetParams ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("dummy_field", "1");
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getParams.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	public static WWW LoadData ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("dummy_field", "1");
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "load.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// recordCount is sent as the "count" field to the ranking endpoint.
	/// </summary>
	public static WWW RankData (int recordCount)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("count", recordCount);
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "getExpRanking.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Encrypts the single parameter "lang=&lt;lang&gt;"; for example, lang "en" encrypts the text
	/// "lang=en".
	/// </summary>
	public WWW GetInformation (string lang)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		string json = "lang=" + lang;
		
		form.AddField ("d", EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, json));
		
		byte[] GenericPost = form.data;
		
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "api/login/getInformation.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Falls back to the language code "jp".
	/// </summary>
	public WWW GetInformation ()
	{
		return GetInformation ("jp");
	}
	
	public WWW GetVersionInfo ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);

		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/login/getVersionInfo.php?session=" + NxWWW.sessionId;
		// The URL, including the session id, is logged only in debug builds.
		if(Debug.isDebugBuild) {
			Debug.Log("GetVersionInfo(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}
	
	public WWW GetSubmoneyInfo ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);

		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/getMoneyChange.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("GetSubmoneyInfo(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// GetMoney and the static GetUserMoney below post the same body to the same endpoint; only the
	/// log label and the need for an instance differ.
	/// </summary>
	public WWW GetMoney ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);

		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/getUserMoney.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("GetMoney(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);

		return www;
	}
	
	public static WWW GetUserMoney()
	{
		WWWForm form = new WWWForm();
		Hashtable headers = NxWWW.AddHeaders(form);

		form.AddField("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/getUserMoney.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("GetUserMoney(): url = " + url);
		}
		WWW www = new WWW(url, GenericPost, headers);

		return www;
	}
	
	/// <summary>
	/// Depth-first search for key that returns its numeric value cast to int, or -1 when the key is
	/// never found. A match directly in the current object returns at once. Results found inside
	/// "entry" or in array elements are stored in sub, and the result of the last recursive call is
	/// the one kept. For example, {"entry":{"money":120}} with key "money" gives 120.
	/// </summary>
	private int accessData (JSONObject obj, string key)
	{
		int sub = -1;
		
		switch (obj.type) {
		case JSONObject.Type.OBJECT:
			for (int i = 0; i < obj.list.Count; i++) {
				string k = (string)obj.keys [i];
				JSONObject j = (JSONObject)obj.list [i];
				if (k == "entry") {
					sub = accessData (j, key);
				} else if (k == key) {
					if(Debug.isDebugBuild) {
						Debug.Log(key + "=" + j.n);
					}
					// The cast truncates toward zero, so 12.9 becomes 12.
					return (int)j.n;
				}
			} 
			break;
		case JSONObject.Type.ARRAY:
			foreach (JSONObject j in obj.list) {
				sub = accessData (j, key);
			}
			break;
		}
		
		return sub;
	}
	
	/// <summary>
	/// Parses the reply text and searches it from the root with accessData.
	/// </summary>
	private int _JsonToMoneySubmoney (string key, string json)
	{
		JSONObject n = new JSONObject (json);
		return accessData (n, key);
	}
	
	/// <summary>
	/// JsonToMoney, JsonToSubmoney and JsonToSubmoney2 differ only in the key they look for, and
	/// each returns -1 when that key is missing.
	/// </summary>
	public int JsonToMoney (string json)
	{
		return _JsonToMoneySubmoney ("money", json);
	}
	
	public int JsonToSubmoney (string json)
	{
		return _JsonToMoneySubmoney ("submoney", json);
	}
	
	public int JsonToSubmoney2 (string json)
	{
		return _JsonToMoneySubmoney ("submoney2", json);
	}
	
	/// <summary>
	/// Starts the add-money step with only a placeholder field.
	/// </summary>
	public static WWW AddMoney ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		form.AddField ("dummy_field", "1");
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/addMoney.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("AddMoney(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Decrypts encryptedText with the shared key and IV, reads "otp" from the resulting JSON and
	/// sends it back together with count. For example, otp "abc" and count 100 give
	/// "otp=abc&amp;money=100", which is encrypted into "d". Without an otp key the text begins
	/// with "&amp;money=".
	/// </summary>
	public static WWW AddMoneyEnd (int count, string encryptedText)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		Dictionary<string,object> dic = DecryptRJ256(NxOnlineConstants.encryptionKey,NxOnlineConstants.ivS,encryptedText).dictionaryFromJson();
		string s = string.Empty;
		if(dic.ContainsKey("otp")) {
			s = "otp=" + dic["otp"].ToString();
		}
		s += "&money=" + count.ToString();

		if(Debug.isDebugBuild) {
			Debug.Log("AddMoneyEnd(): original=" + s);
		}

		string enc = EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, s);
		if(Debug.isDebugBuild) {
			Debug.Log("  encrypted=" + enc);
		}
		form.AddField ("d", enc);
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/addMoney_end.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("AddMoneyEnd(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}

	/// <summary>
	/// Does the same as the two-argument overload, but appends "&amp;caller=&lt;caller&gt;", giving
	/// for example "otp=abc&amp;money=100&amp;caller=shop".
	/// </summary>
	public static WWW AddMoneyEnd (int count, string encryptedText, string caller)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		Dictionary<string,object> dic = DecryptRJ256(NxOnlineConstants.encryptionKey,NxOnlineConstants.ivS,encryptedText).dictionaryFromJson();
		string s = string.Empty;
		if(dic.ContainsKey("otp")) {
			s = "otp=" + dic["otp"].ToString();
		}
		s += "&money=" + count.ToString() + "&caller=" + caller;

		if(Debug.isDebugBuild) {
			Debug.Log("AddMoneyEnd(): original=" + s);
		}

		string enc = EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, s);
		if(Debug.isDebugBuild) {
			Debug.Log("  encrypted=" + enc);
		}
		form.AddField ("d", enc);
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/addMoney_end.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("AddMoneyEnd(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Joins the parameters as given. For example, price 300, code "A1", name "Potion" and
	/// description "Heal" give
	/// "item_cd=A1&amp;item_name=Potion&amp;item_unit_price=300&amp;item_description=Heal", which
	/// is then encrypted into "d".
	/// </summary>
	public static WWW ConsumeMoney (int itemPrice, string itemCode, string itemName, string description)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		string s = "item_cd=" + itemCode + "&item_name=" + itemName + "&item_unit_price=" + itemPrice.ToString() + "&item_description=" + description;

		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoney(): " + s);
		}
		string enc = EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, s);
		if(Debug.isDebugBuild) {
			Debug.Log("  encrypted=" + enc);
		}
		form.AddField ("d", enc);
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/consumeMoney.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoney(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}
	
	/// <summary>
	/// Sends "purchase_id=&lt;id&gt;" encrypted to consumeMoney_end.php.
	/// </summary>
	public static WWW ConsumeMoneyEnd (string purchaseId)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		string s = "purchase_id=" + purchaseId;
		
		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoneyEnd(): " + s);
		}
		
		string enc = EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, s);

		if(Debug.isDebugBuild) {
			Debug.Log("  encrypted=" + enc);
		}
	
		form.AddField ("d", enc);
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/consumeMoney_end.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoneyEnd(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}

	/// <summary>
	/// Posts to the same endpoint as the overload above, but sends the value under the key "id"
	/// instead of "purchase_id" and adds "&amp;caller=&lt;caller&gt;".
	/// </summary>
	public static WWW ConsumeMoneyEnd (string purchaseId,string caller)
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		string s = "id=" + purchaseId + "&caller=" + caller;
		
		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoneyEnd(): " + s);
		}
		
		string enc = EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, s);
		if(Debug.isDebugBuild) {
			Debug.Log("  encrypted=" + enc);
		}
		form.AddField ("d", enc);
		
		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/payment/consumeMoney_end.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("ConsumeMoneyEnd(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}

	/// <summary>
	/// The payment calls from here on go through CallGameServerAPI, so their payloads are encrypted
	/// and recorded by NorvaNoAPIRecover.
	/// </summary>
	public static WWW GetMoneyChange() {
		return CallGameServerAPI("payment/getMoneyChange.php");
	}

	public static WWW ChangeMoney(string moneyId) {
		string json = "money_id=" + moneyId;
		return CallGameServerAPI("payment/changeMoney.php", json);
	}

	public static WWW ChangeMoneyEnd(string purchaseId) {
		string json = "purchase_id=" + purchaseId;
		return CallGameServerAPI("payment/changeMoney_end.php", json);
	}

	public static WWW ConsumeSubmoney() {
		return CallGameServerAPI("payment/consumeSubmoney.php");
	}

	/// <summary>
	/// For example, count 5 and otp "x" with the default caller give
	/// "submoney=5&amp;otp=x&amp;caller=consumeSubmoney".
	/// </summary>
	public static WWW ConsumeSubmoneyEnd(int count, string otp, string caller = "consumeSubmoney") {
		string json = "submoney=" + count + "&otp=" + otp + "&caller=" + caller;
		return CallGameServerAPI("payment/consumeSubmoney_end.php", json);
	}

	public static WWW AddSubmoney() {
		return CallGameServerAPI("payment/addSubmoney.php");
	}

	public static WWW AddSubmoneyEnd(int count, string otp, string caller = "addSubmoney") {
		string json = "submoney=" + count + "&otp=" + otp + "&caller=" + caller;
		return CallGameServerAPI("payment/addSubmoney_end.php", json);
	}

	/// <summary>
	/// The "2" variants call the same endpoints as the methods above; the extra "sub2=1" parameter
	/// is the only thing that tells them apart.
	/// </summary>
	public static WWW GetMoneyChange2() {
		string json = "sub2=1";
		return CallGameServerAPI("payment/getMoneyChange.php", json);
	}

	public static WWW ChangeMoney2(string moneyId) {
		string json = "money_id=" + moneyId + "&sub2=1";
		return CallGameServerAPI("payment/changeMoney.php", json);
	}

	public static WWW ChangeMoney2End(string purchaseId) {
		string json = "purchase_id=" + purchaseId + "&sub2=1";
		return CallGameServerAPI("payment/changeMoney_end.php", json);
	}

	public static WWW ConsumeSubmoney2() {
		string json = "sub2=1";
		return CallGameServerAPI("payment/consumeSubmoney.php", json);
	}

	public static WWW ConsumeSubmoney2End(int count, string otp, string caller = "consumeSubmoney2") {
		string json = "submoney=" + count + "&otp=" + otp + "&caller=" + caller + "&sub2=1";
		return CallGameServerAPI("payment/consumeSubmoney_end.php", json);
	}

	public static WWW AddSubmoney2() {
		string json = "sub2=1";
		return CallGameServerAPI("payment/addSubmoney.php", json);
	}

	public static WWW AddSubmoney2End(int count, string otp, string caller = "addSubmoney2") {
		string json = "submoney=" + count + "&otp=" + otp + "&caller=" + caller + "&sub2=1";
		return CallGameServerAPI("payment/addSubmoney_end.php", json);
	}

	/// <summary>
	/// Sends empty text as the payload, not the "dummy_field=1" that the one-argument
	/// CallGameServerAPI uses.
	/// </summary>
	public static WWW GetTransferCode() {
		string json = string.Empty;
		return CallGameServerAPI("account/getTransferCode.php", json);
	}

	public static WWW TransferAccount(string code) {
		// The code is URL-escaped before it goes into the payload, so characters such as & or = in
		// it cannot split it into extra parameters.
		string json = "code=" + WWW.EscapeURL(code);
		return CallGameServerAPI("account/transferAccount.php", json);
	}

	public WWW GetPerson ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);

		form.AddField ("dummy_field", "1");

		byte[] GenericPost = form.data;
		
		string url = NxOnlineConstants.GameServerUrl + "api/people/getPerson.php?session=" + NxWWW.sessionId;
		if(Debug.isDebugBuild) {
			Debug.Log("GetPerson(): url = " + url);
		}
		WWW www = new WWW (url, GenericPost, headers);
		
		return www;
	}

	/// <summary>
	/// Sends "regid=&lt;regid&gt;" through CallGameServerAPI; registerAppleApns below does the same
	/// with "token=&lt;token&gt;".
	/// </summary>
	public static WWW registerGoogleGcm(string regid) {
		string json = "regid=" + regid;
		return CallGameServerAPI("notification/registerGoogleGcm.php", json);
	}

	public static WWW registerAppleApns(string token) {
		string json = "token=" + token;
		return CallGameServerAPI("notification/registerAppleApns.php", json);
	}
	
	//Encrypt
	public static string EncryptRJ256 (string prm_key, string prm_iv, string prm_text_to_encrypt)
	{
		// Uses Rijndael with a 256-bit key and a 256-bit block in CBC mode. Key and IV are the
		// UTF-8 bytes of the given strings, and the IV has to be 32 bytes to match the block size.
		// The ciphertext is returned as Base64.
		string sEncrypted = prm_text_to_encrypt;
		
		RijndaelManaged myRijndael = new RijndaelManaged ();
		// With zero padding, the ciphertext length is the UTF-8 length rounded up to a multiple of
		// 32 bytes; for example, 10 bytes of text become one 32-byte block.
		myRijndael.Padding = PaddingMode.Zeros;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.KeySize = 256;
		myRijndael.BlockSize = 256;
		
		byte[] encrypted, toEncrypt;
		byte[] key = new byte[0];
		byte[] IV = new byte[0];
		
		key = System.Text.Encoding.UTF8.GetBytes (prm_key);
		
		IV = System.Text.Encoding.UTF8.GetBytes (prm_iv);
		
		ICryptoTransform encryptor = myRijndael.CreateEncryptor (key, IV);
		
		MemoryStream msEncrypt = new MemoryStream ();
		CryptoStream csEncrypt = new CryptoStream (msEncrypt, encryptor, CryptoStreamMode.Write);
		
		toEncrypt = System.Text.Encoding.UTF8.GetBytes (sEncrypted);
		
		csEncrypt.Write (toEncrypt, 0, toEncrypt.Length);
		// FlushFinalBlock pads and encrypts the last partial block; without it, that tail would be
		// missing from msEncrypt.
		csEncrypt.FlushFinalBlock ();
		
		encrypted = msEncrypt.ToArray ();
	
		return (System.Convert.ToBase64String (encrypted));
	}
	
	//Decrypt
	public static string DecryptRJ256 (string prm_key, string prm_iv, string prm_text_to_decrypt)
	{
		// Reverses EncryptRJ256 with the same settings. It Base64-decodes the input, then reads
		// through a CryptoStream into a buffer as long as the ciphertext. PaddingMode.Zeros leaves
		// the padding bytes in place, so the returned string ends in NUL characters up to the
		// 32-byte boundary.
		string sEncrypted = prm_text_to_decrypt;
		
		RijndaelManaged myRijndael = new RijndaelManaged ();
		myRijndael.Padding = PaddingMode.Zeros;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.KeySize = 256;
		myRijndael.BlockSize = 256;
		
		byte[] key = new byte[0];
		byte[] IV = new byte[0];
		
		key = System.Text.Encoding.UTF8.GetBytes (prm_key);
		
		IV = System.Text.Encoding.UTF8.GetBytes (prm_iv);
		
		ICryptoTransform decryptor = myRijndael.CreateDecryptor (key, IV);
		
		byte[] sEncryptedData = System.Convert.FromBase64String (sEncrypted);
		byte[] fromEncrypt = new byte[sEncryptedData.Length];
		
		MemoryStream msDecrypt = new MemoryStream (sEncryptedData);
		CryptoStream csDecrypt = new CryptoStream (msDecrypt, decryptor, CryptoStreamMode.Read);
		
		csDecrypt.Read (fromEncrypt, 0, fromEncrypt.Length);
		
		return (System.Text.Encoding.UTF8.GetString (fromEncrypt));
	}

	/// <summary>
	/// Uses the shared key and IV from NxOnlineConstants.
	/// </summary>
	public static string DecryptRJ256 (string prm_text_to_dexrypt)
	{
		return DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, prm_text_to_dexrypt);
	}
	
	/// <summary>
	/// String counterpart of accessData that returns the value of key as text, or null when it is
	/// not found. Strings are returned as they are, numbers are truncated to int, and booleans
	/// become "true" or "false". Besides "entry", the search also descends into "card". For nested
	/// results, ?? keeps the latest non-null hit, so a later miss does not erase an earlier find.
	/// </summary>
	private static string accessJson (JSONObject obj, string key)
	{
		string sub = null;
		
		switch (obj.type) {
		case JSONObject.Type.OBJECT:
			for (int i = 0; i < obj.list.Count; i++) {
				string k = (string)obj.keys [i];
				JSONObject j = (JSONObject)obj.list [i];
				if (k == "entry") {
					sub = accessJson (j, key) ?? sub;
				} else if (k == key) {					
					// When the key matches a value of another type, such as an object, the loop
					// simply continues.
					if (j.type == JSONObject.Type.STRING) {
						return j.str;
					} else if (j.type == JSONObject.Type.NUMBER) {
						return ((int)j.n).ToString ();
					} else if (j.type == JSONObject.Type.BOOL) {
						return j.b ? "true" : "false";
					}					
				} else if(k == "card") {
					sub = accessJson(j, key) ?? sub;
				}


			} 
			break;
		case JSONObject.Type.ARRAY:
			foreach (JSONObject j in obj.list) {
				sub = accessJson (j, key) ?? sub;
			}
			break;
		}
		
		return sub;
	}

	/// <summary>
	/// For example, {"entry":{"name":"A"}} with key "name" returns "A"; the result is null when the
	/// key is absent.
	/// </summary>
	public static string GetKeyFromJson (string json, string key)
	{
		JSONObject n = new JSONObject (json);

		string ret = accessJson (n, key);

		if(Debug.isDebugBuild) {
			Debug.Log("&&&&&&&&&&&&& GetKeyFromJson(): " + key + " --> " + ret);
		}

		return ret;
	}

	/// <summary>
	/// Returns the value of the first top-level "entry" key, or null when the root is not an object
	/// or has no such key. Unlike accessJson, it does not search deeper. When encrypted is true,
	/// the text is first decrypted with the shared key and IV, so json must then be Base64
	/// ciphertext.
	/// </summary>
	public static JSONObject GetEntryFromJson(string json, bool encrypted) {

		System.Func<JSONObject,JSONObject> findEntry = delegate(JSONObject obj) {
			JSONObject ret = null;
			switch(obj.type) {
			case JSONObject.Type.OBJECT:
				for(int i=0;i<obj.list.Count;i++) {
					string k = (string)obj.keys[i];
					JSONObject j = (JSONObject)obj.list[i];
					
					if(Debug.isDebugBuild) {
						Debug.Log("k=" + k);
					}

					if(k == "entry") {
						return j;
					}
				}
				break;
			}
			
			return ret;
		};

		if(encrypted) {
			json = DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, json);
			if(Debug.isDebugBuild) {
				Debug.Log("GetEntryFromJson(): " + json);
			}
		}
		JSONObject root = new JSONObject(json);

		return findEntry(root);

	}
	
}
