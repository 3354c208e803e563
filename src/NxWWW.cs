using System.Collections;
using UnityEngine;

/// <summary>
/// Session state of the online framework and the headers every game-server request carries:
/// the User-Agent from the secure-ticket reply and the ticket cookie.
/// </summary>
public static class NxWWW
{
	public static string sessionId;
	public static string secureTicket;
	public static bool OnlineInitializeEnabled;

	public static Hashtable AddHeaders(WWWForm form)
	{
		Hashtable headers = form.headers;
		headers["User-Agent"] = NxOnlineConstants.UserAgent;
		headers["Cookie"] = "st=\"" + secureTicket + "\"; g=\"" + NxOnlineConstants.GameId + "\"";
		return headers;
	}

	/// <summary>
	/// A WWW error begins with the HTTP status; an error without one means the server was not
	/// reached.
	/// </summary>
	public static string GetErrorCode(string error)
	{
		if (string.IsNullOrEmpty(error))
		{
			return "Error_Unknown";
		}
		string status = error.Length >= 3 ? error.Substring(0, 3) : error;
		int code;
		if (!int.TryParse(status, out code))
		{
			return "Error_Network";
		}
		switch (code)
		{
		case 401:
			return "Error_Unauthorized";
		case 403:
			return "Error_Forbidden";
		case 500:
			return "Error_InternalServerError";
		default:
			return "Error_Unknown";
		}
	}
}
