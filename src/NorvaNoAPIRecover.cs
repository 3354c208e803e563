using UnityEngine;
using System.Collections;
using KJFramework.Net;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using Beltelio;

public class NorvaNoAPIRecover : MonoBehaviour 
{
	private static Action<string> wy;
	private static string PLAYER_PREFS_KEY_SAVE_API = "player_prefs_key_api";
	private static string PLAYER_PREFS_KEY_SAVE_DATA = "player_pref_key_data";

	private static string[] api_list = new string[]{ 
	"game/save.php",
	"game/saveTutorial.php"
	};

	#region MonoBehaviour
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion

	/// <summary>
	/// Works through the journal when called: it reads the list, clears the key, then starts one
	/// resend per stored entry as its own coroutine on the KjUser singleton, without waiting for
	/// any of them to finish.
	/// </summary>
	public static IEnumerator RecoverRequest()
	{
		Debug.Log ("----->recover request");
		
		LinkedList<string> list_api = null;
		
		if (PlayerPrefs.HasKey (PLAYER_PREFS_KEY_SAVE_API)) {
			
			// The stored value is a Base64 binary-serialized LinkedList of strings, each in the
			// "hash;url;data" form made by NxAPIObject.ConvertToSaveString.
			list_api = Deserialize<LinkedList<string>> (PlayerPrefs.GetString (PLAYER_PREFS_KEY_SAVE_API));
			// Each re-sent request is stored again by CallGameServerAPI until its reply is read.
			PlayerPrefs.DeleteKey(PLAYER_PREFS_KEY_SAVE_API);
			
			while (list_api.Count > 0) {
				// An entry that does not split into exactly three parts parses to an empty url and
				// data, so the check below drops it.
				NxAPIObject api_object = new NxAPIObject (list_api.First.Value);
				DebugHelper.Log ("NorvaNoAPIRecover- Prepare to re-send " + api_object.url + " with "
					+ api_object.data + " count:" + list_api.Count);
				// The head is removed before the emptiness check, so a skipped entry still shrinks
				// the list and the loop always ends.
				list_api.RemoveFirst ();

				if (api_object.url.Equals (string.Empty) || api_object.data.Equals (string.Empty))
					continue;
				
				// Each try, a retry after the error dialog included, sends the request anew.
				Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine (() => 
				{
					return NorvaNoServer.CallGameServerAPI (api_object.url, api_object.data);
				}, 
                    (string json) =>
                    {
                    }, true));
			}
			// Saves the key deletion made above; resent requests are added back under the same key
			// as they are sent.
			PlayerPrefs.Save();
		}

		return null;
	}

	public static IEnumerator RemoveRequest(WWW www)
	{
		LinkedList<string> list_api = null;
		// RuntimeHelpers.GetHashCode gives the object-identity hash and ignores any GetHashCode
		// override. It matches the value stored in AddLastRequest.
		int www_hash = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (www);
		
		if (PlayerPrefs.HasKey (PLAYER_PREFS_KEY_SAVE_API)) {
			
			list_api = Deserialize<LinkedList<string>> (PlayerPrefs.GetString (PLAYER_PREFS_KEY_SAVE_API));

			//remove www request
			LinkedListNode<string> node_api = list_api.First;
			bool dirty = false;
			while(node_api != null)
			{
				// Next is read before Remove, because a removed node no longer links to the rest
				// of the list.
				LinkedListNode<string> next_api = node_api.Next;

				NxAPIObject api_object = new NxAPIObject(node_api.Value);
				if (api_object.www == www_hash) {

					list_api.Remove(node_api);
					dirty = true;

				}
				node_api = next_api;
			}

			// Storage is written only when something was removed. An emptied list deletes the key
			// rather than storing an empty list.
			if(dirty)
			{
				if(list_api.Count == 0){
					PlayerPrefs.DeleteKey(PLAYER_PREFS_KEY_SAVE_API);
				}else{
					PlayerPrefs.SetString (PLAYER_PREFS_KEY_SAVE_API, Serialize<LinkedList<string>> (list_api));
				}
					
				PlayerPrefs.Save();
			}
		}

		yield break;
	}

	/// <summary>
	/// Appends a request to the journal only when its url exactly equals an api_list entry. For
	/// example, "game/save.php" is stored, while any other url returns without touching storage.
	/// </summary>
	public static void AddLastRequest(string url,string data,WWW www)
	{
		bool can_recover = false;
		foreach (string api in api_list) {
			if(api.Equals(url))
			{
				can_recover = true;
				break;
			}
		}

		if (!can_recover)
			return;

		LinkedList<string> list_api = null;

		if (PlayerPrefs.HasKey (PLAYER_PREFS_KEY_SAVE_API)) {

			// The whole list is read, extended and written back, so each call costs a full
			// serialize of every pending entry.
			list_api = Deserialize<LinkedList<string>> (PlayerPrefs.GetString (PLAYER_PREFS_KEY_SAVE_API));

		} else {

			list_api = new LinkedList<string> ();
		}

		NxAPIObject api_data = new NxAPIObject ();
		// The identity hash of the WWW object is what RemoveRequest later matches to drop this
		// entry once its reply arrives.
		api_data.www = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(www);
		api_data.url = url;
		api_data.data = data;

		list_api.AddLast (api_data.ConvertToSaveString());
		DebugHelper.Log ("NorvaNoAPIRecover- save " + api_data.ConvertToSaveString());

		PlayerPrefs.SetString (PLAYER_PREFS_KEY_SAVE_API, Serialize<LinkedList<string>> (list_api));
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Clears the resend journal only; the pending save data under the other key stays.
	/// </summary>
	public static void DeleteAllRequest()
	{
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_SAVE_API);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Logs the entry count and every raw stored entry, with the data part still in encrypted form.
	/// </summary>
	public static void Dump()
	{
		LinkedList<string> list_api = null;
		
		if (PlayerPrefs.HasKey (PLAYER_PREFS_KEY_SAVE_API)) {
			
			list_api = Deserialize<LinkedList<string>> (PlayerPrefs.GetString (PLAYER_PREFS_KEY_SAVE_API));

			string str = string.Empty;
			str += "count:" + list_api.Count + "\n"; 
			if (list_api.Count > 0) {
				foreach (string api_str in list_api) {
					str += api_str + "\n";
				}
				DebugHelper.Log (str);
			} else {
				
				DebugHelper.Log ("NorvaNoAPIRecover- No records on request");
			}
		} else {
			
			DebugHelper.Log ("NorvaNoAPIRecover- No key existed");	
		}
	}

	#region Save Data
	
	/// <summary>
	/// Holds a single pending save: each call overwrites the previous one under
	/// PLAYER_PREFS_KEY_SAVE_DATA.
	/// </summary>
	public static void SetSaveData(int kills,int civilKills,int combos,int distance,int maxDamage,int totalDamage,
	                               string questId,bool questClear,bool bonusClear,int helperId,int atkType,int jump,
	                               params NorvaNoServerKJ.ItemCountPair[] items)
	{
		DebugHelper.Log ("NorvaNoAPIRecover- set save data");
		NxAPISaveObject save_data = new NxAPISaveObject ();
		save_data.kills = kills;
		save_data.civilKills = civilKills;
		save_data.combos = combos;
		save_data.distance = distance;
		save_data.maxDamage = maxDamage;
		save_data.totalDamage = totalDamage;
		save_data.questId = questId;
		save_data.questClear = questClear;
		save_data.bonusClear = bonusClear;
		save_data.helperId = helperId;
		save_data.atkType = atkType;
		save_data.jump = jump;
		save_data.items = items;
		DebugHelper.Log ("NorvaNoAPIRecover- "+ save_data.ToString());
		
		
		PlayerPrefs.SetString (PLAYER_PREFS_KEY_SAVE_DATA, save_data.convertToSaveString());
		PlayerPrefs.Save ();
	}

	public static void ClearSaveData()
	{
		DebugHelper.Log ("NorvaNoAPIRecover- clear save data");
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_SAVE_DATA);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Resends a pending save in two steps: it first fetches a one-time value from SaveOtp, then
	/// passes it to SaveOtpEnd. The saved data is deleted only in the SaveOtpEnd reply callback. If
	/// no otp text comes back, nothing is sent and the data stays for a later call.
	/// </summary>
	public static IEnumerator RecoverSaveData()
	{
		DebugHelper.Log ("NorvaNoAPIRecover- recover save data");
		if (PlayerPrefs.HasKey (PLAYER_PREFS_KEY_SAVE_DATA)) {

            NxAPISaveObject save_object = new NxAPISaveObject (PlayerPrefs.GetString (PLAYER_PREFS_KEY_SAVE_DATA));

            Debug.Log ("NorvaNoAPIRecover- " + save_object.ToString ());

            //request otp
			
            string otp = string.Empty;
            // Yielding on the inner coroutine makes otp hold the reply before the emptiness check
            // below runs.
            yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() =>
			{
                return NorvaNoServerKJ.SaveOtp();
            },
            (WWW www) =>
            {
                Debug.Log("SaveOtp() :" + www.text);
                otp = www.text;
            }));

			if (!string.IsNullOrEmpty (otp)) {
				

				//request save
								
				int kills = save_object.kills;
				int civilKills = save_object.civilKills;
				int combos = save_object.combos;
				int distance = save_object.distance;
				int maxDamage = save_object.maxDamage;
				int totalDamage = save_object.totalDamage;
				string questId = save_object.questId;
				bool questClear = save_object.questClear;
				bool bonusClear = save_object.bonusClear;
				int helperId = save_object.helperId;
				int atkType = save_object.atkType;
				int jump = save_object.jump;
				NorvaNoServerKJ.ItemCountPair[] items = save_object.items;
				yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() =>
				{
					return NorvaNoServerKJ.SaveOtpEnd(otp, kills, civilKills, combos, distance, maxDamage,
					                                 totalDamage, questId, questClear, bonusClear, helperId, atkType, jump, items);
				},
				(string json) =>
				{
					Debug.Log("Save() :" + json);
					// Reached only when a reply is handed to this callback, so a failed save keeps
					// the data for another recovery.
					PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_SAVE_DATA);
					PlayerPrefs.Save ();
				}, true));
				
			}
		}
	}

	#endregion

	/// <summary>
	/// Writes obj with BinaryFormatter into memory and returns the buffer as Base64 so it fits in a
	/// PlayerPrefs string.
	/// </summary>
	public static string Serialize<T>(T obj){
		
		BinaryFormatter bf = new BinaryFormatter ();
		MemoryStream ms = new MemoryStream ();
		bf.Serialize (ms, obj);
		return System.Convert.ToBase64String (ms.GetBuffer ());
	}
	
	
	/// <summary>
	/// The inverse of Serialize. A string that is not valid Base64 throws before any deserializing
	/// starts.
	/// </summary>
	public static T Deserialize<T>(string str){
		
		BinaryFormatter bf = new BinaryFormatter ();
		MemoryStream ms = new MemoryStream (System.Convert.FromBase64String (str));
		return (T)bf.Deserialize (ms);
	}
}

public class NxAPIObject
{
	public NxAPIObject(){

	}


	/// <summary>
	/// Parses "hash;url;encrypteddata". For example, "123;game/save.php;X" gives www=123, url
	/// "game/save.php" and data = DecryptRJ256("X"). Any other part count yields 0 and empty
	/// strings, and a non-numeric hash makes int.Parse throw.
	/// </summary>
	public NxAPIObject(string str)
	{
		string[] pair = str.Split (';');
		if (pair.Length != 3) {
			www = 0;
			url = string.Empty;
			data = string.Empty;
		} else {
			www = int.Parse(pair[0]);
			url = pair[1];
			data = NorvaNoServer.DecryptRJ256(pair[2]);
		}
	}

	public int www{ get; set;}
	public string url{ get;set; }
	public string data{ get;set;}

	public string ConvertToSaveString()
	{
		// The data part is encrypted on write and decrypted by the string constructor on read.
		return www + ";" + 
			url + ";" + 
				NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, data);
	}

}

public class NxAPISaveObject{
	
	public int kills;
	public int civilKills;
	public int combos;
	public int distance;
	public int maxDamage;
	public int totalDamage;
	public string questId;
	public bool questClear;
	public bool bonusClear;
	public int helperId;
	public int atkType;
	public int jump;
	public NorvaNoServerKJ.ItemCountPair[] items;

	public NxAPISaveObject(){
		items = new NorvaNoServerKJ.ItemCountPair[0];
	}

	/// <summary>
	/// Reads twelve fixed fields at indexes 0 to 11, followed by optional "id:count" item parts. A
	/// string with fewer than twelve parts throws. For example,
	/// "5;0;3;120;40;200;q1;True;False;7;1;2;a:3" gives jump=2 and a single item ("a", 3).
	/// </summary>
	public NxAPISaveObject(string str){

		string[] buff_str = str.Split (';');
		kills = System.Convert.ToInt32 (buff_str [0]);
		civilKills = System.Convert.ToInt32 (buff_str [1]);
		combos = System.Convert.ToInt32 (buff_str [2]);
		distance = System.Convert.ToInt32 (buff_str [3]);
		maxDamage = System.Convert.ToInt32 (buff_str [4]);
		totalDamage = System.Convert.ToInt32 (buff_str [5]);
		questId = buff_str [6];
		// bool.ToString writes "True" or "False", so matching "True" reads back what
		// convertToSaveString wrote.
		if (buff_str [7].Equals ("True")) {
			questClear = true;
		} else {
			questClear = false;
		}
		if (buff_str [8].Equals ("True")) {
			bonusClear = true;
		} else {
			bonusClear = false;
		}
		helperId = System.Convert.ToInt32 (buff_str [9]);
		atkType = System.Convert.ToInt32 (buff_str [10]);
		jump = System.Convert.ToInt32(buff_str [11]);
		if (buff_str.Length > 12) {
			// Each part past the twelfth is one item: fourteen parts give 2 items, held in
			// items[0] and items[1].
			int item_length = buff_str.Length - 12;
			items = new NorvaNoServerKJ.ItemCountPair[item_length];
			for (int i=12;i<buff_str.Length;i++) {
				string item = buff_str [i];
				string[] itemPair = item.Split(':');
				items [i - 12] = new NorvaNoServerKJ.ItemCountPair(itemPair[0],System.Convert.ToInt32(itemPair[1])); 
			}
		} else {
			items = new NorvaNoServerKJ.ItemCountPair[0];		
		}

	}
	
	/// <summary>
	/// Builds a multi-line text for logging only; the parser never reads this format.
	/// </summary>
	public string ToString()
	{
		string str = string.Empty;
		str += "kills=" + kills + "\n";
		str += "civilKills=" + civilKills + "\n";
		str += "combos=" + combos + "\n";
		str += "distance=" + distance + "\n";
		str += "maxDamage=" + maxDamage + "\n";
		str += "totalDamage=" + totalDamage + "\n";
		str += "questId=" + questId + "\n";
		str += "questClear=" + questClear + "\n";
		str += "bonusClear=" + bonusClear + "\n";
		str += "helperId=" + helperId + "\n";
		str += "atkType=" + atkType + "\n";
		str += "jump=" + jump + "\n";
		for (int i = 0; i < items.Length; i++) {
			str += "item=" + items [i].itemId + " count=" + items [i].count;
		}
		
		return str;
	}

	/// <summary>
	/// jump is written without a trailing separator, and each item then adds its own ";id:count".
	/// With no items the result has exactly twelve fields, which the parser maps to an empty items
	/// array.
	/// </summary>
	public string convertToSaveString()
	{
		string str = string.Empty;
		
		str += kills + ";";
		str += civilKills + ";";
		str += combos + ";";
		str += distance + ";";
		str += maxDamage + ";";
		str += totalDamage + ";";
		str += questId + ";";
		str += questClear + ";";
		str += bonusClear + ";";
		str += helperId + ";";
		str += atkType + ";";
		str += jump;
		for (int i = 0; i < items.Length; i++) {
			str += ";" + items[i].itemId + ":" + items[i].count;
		}
		Debug.Log("NorvaNoAPIRecover- convert to string " + str);
		return str;
	}
}
