// Stand-in for Prime31's common utilities (namespace Prime31): JsonExtensions.dictionaryFromJson and
// ActionExtensions.fire. JSON objects become Dictionary<string, object> (nested ones too), arrays List<object>,
// strings string, true/false bool, null null, whole numbers long and other numbers double. Text that is not a
// JSON object gives null, as the plugin does. Parsing is JSONObject's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Prime31
{
	public static class JsonExtensions
	{
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			if (json == null) {
				return null;
			}
			try {
				int pos = 0;
				return ToPlain(JSONObject.Parse(json, ref pos)) as Dictionary<string, object>;
			} catch (FormatException e) {
				Debug.LogWarning("[Prime31] dictionaryFromJson: not JSON: " + e.Message);
				return null;
			}
		}

		private static object ToPlain(JSONObject obj)
		{
			switch (obj.type) {
			case JSONObject.Type.OBJECT:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				for (int i = 0; i < obj.list.Count; i++) {
					dict[(string)obj.keys[i]] = ToPlain((JSONObject)obj.list[i]);
				}
				return dict;
			case JSONObject.Type.ARRAY:
				List<object> list = new List<object>();
				foreach (JSONObject item in obj.list) {
					list.Add(ToPlain(item));
				}
				return list;
			case JSONObject.Type.STRING:
				return obj.str;
			case JSONObject.Type.BOOL:
				return obj.b;
			case JSONObject.Type.NUMBER:
				string text = obj.ToString();
				long whole;
				if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole)) {
					return whole;
				}
				return obj.n;
			default:
				return null;
			}
		}
	}

	public static class ActionExtensions
	{
		public static void fire<T>(this Action<T> handler, T param)
		{
			if (handler != null) {
				handler(param);
			}
		}

		public static void fire<T, U>(this Action<T, U> handler, T param1, U param2)
		{
			if (handler != null) {
				handler(param1, param2);
			}
		}
	}
}
