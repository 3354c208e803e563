/*
 * Turns one dialogue row, which is a string-to-string dictionary, into a frame holding text plus
 * right, left and background image names. It also gathers all rows of one dialogue into a list of
 * frames for playback.
 */
using System.Collections.Generic;
using System.Linq;

public class BaseFrame
{
	public int frameID;
	public string dialogueID = string.Empty;
	public string text = string.Empty;
	public string rightImagePath = string.Empty;
	public string leftImagePath = string.Empty;
	public string bgImagePath = string.Empty;
	

	public BaseFrame(Dictionary<string,string> dict)
	{
		
		if(dict == null) return;
		
		// A missing or null key leaves the field at its default. The id is read with int.Parse, so
		// non-numeric text throws.
		if(dict.ContainsKey("id")&& dict["id"] != null) frameID = int.Parse(dict["id"]);
		
		if(dict.ContainsKey("dialogue_id")&& dict["dialogue_id"] != null) dialogueID = dict["dialogue_id"];
		
		if(dict.ContainsKey("text")&& dict["text"] != null) text = dict["text"];
		
		if(dict.ContainsKey("right")&& dict["right"] != null) rightImagePath = dict["right"];

		if(dict.ContainsKey("left")&& dict["left"] != null) leftImagePath= dict["left"];

		if(dict.ContainsKey("bg")&& dict["bg"] != null) bgImagePath = dict["bg"];
	}

	public static List<BaseFrame> ToFrameList(string dialogid)
	{
		// Rows keep the enumeration order of the table's values. An id that matches no row yields
		// an empty list.
		return KjUser.Dialogues.Values
			.Where(dict => dict.ContainsKey("dialogue_id") && dict["dialogue_id"] != null && dialogid == dict["dialogue_id"] )
				.Select( dict => new BaseFrame(dict)).ToList();
	}
}
