/*
 * Extends NorvaNoServerFP with a request for character data. It follows the NorvaNoServer pattern:
 * the placeholder "dummy_field=1" is encrypted with NorvaNoServer.EncryptRJ256 into field "d" and
 * posted with the session id.
 */
using UnityEngine;

using System.Collections;
using System.Security.Cryptography;

public class NorvaNoServerEP : NorvaNoServerFP
{

	
	public NorvaNoServerEP ()
	{
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	public static WWW GetCharacterData ()
	{
		WWWForm form = new WWWForm ();
		Hashtable headers = NxWWW.AddHeaders (form);
		
		string json = "dummy_field=1";

		form.AddField ("d", NorvaNoServer.EncryptRJ256 (NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, json));

		byte[] GenericPost = form.data;
		
		// Unlike CallGameServerAPI, this request is not recorded with NorvaNoAPIRecover.
		WWW www = new WWW (NxOnlineConstants.GameServerUrl + "/api/game/getCharacterData.php?session=" + NxWWW.sessionId, GenericPost, headers);
		
		return www;
	}
	

}
