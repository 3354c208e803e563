using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads values from the server's replies as parsed by dictionaryFromJson: numbers may come as
/// JSON numbers or as numeric strings, and a missing key gives the default.
/// </summary>
public static class JsonHelper
{
	public static string GetString(IDictionary<string, object> dict, string key)
	{
		return dict != null && dict.ContainsKey(key) && dict[key] != null ? dict[key].ToString() : null;
	}

	public static int GetInt(IDictionary<string, object> dict, string key)
	{
		return (int)GetFloat(dict, key);
	}

	public static float GetFloat(IDictionary<string, object> dict, string key)
	{
		double number;
		string text = GetString(dict, key);
		if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			return (float)number;
		}
		return 0f;
	}

	/// <summary>
	/// True for a JSON true, or for a number or numeric string other than zero.
	/// </summary>
	public static bool GetBool(IDictionary<string, object> dict, string key)
	{
		if (dict != null && dict.ContainsKey(key) && dict[key] is bool)
		{
			return (bool)dict[key];
		}
		return GetFloat(dict, key) != 0f;
	}

	public static List<object> GetList(IDictionary<string, object> dict, string key)
	{
		return dict != null && dict.ContainsKey(key) ? dict[key] as List<object> : null;
	}

	public static Dictionary<string, object> GetDict(IDictionary<string, object> dict, string key)
	{
		return dict != null && dict.ContainsKey(key) ? dict[key] as Dictionary<string, object> : null;
	}

	/// <summary>
	/// The objects of the reply's "entry" list; none when the reply failed.
	/// </summary>
	public static List<Dictionary<string, object>> GetEntryList(string json)
	{
		List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
		List<object> entry = GetEntry(json) as List<object>;
		if (entry != null)
		{
			foreach (object item in entry)
			{
				if (item is Dictionary<string, object>)
				{
					items.Add((Dictionary<string, object>)item);
				}
			}
		}
		return items;
	}

	/// <summary>
	/// The reply's "entry", when the reply succeeded.
	/// </summary>
	public static object GetEntry(string json)
	{
		Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(json);
		if (dict == null || !GetBool(dict, "result") || !dict.ContainsKey("entry"))
		{
			return null;
		}
		return dict["entry"];
	}
}
