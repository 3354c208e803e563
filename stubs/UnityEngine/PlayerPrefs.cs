// Stand-in for UnityEngine's PlayerPrefs: int, float and string values kept in memory and written to
// "PlayerPrefs.json" under Application.persistentDataPath after every change (and on Save), so a second
// start (EngineHost.Reset on the same folder) remembers them. A key holds one kind of value; asking for
// another kind gives the default, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		static Dictionary<string, float> s_Floats = new Dictionary<string, float>();
		static Dictionary<string, string> s_Strings = new Dictionary<string, string>();

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Forget(key);
			s_Ints[key] = value;
			Write();
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return s_Floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Forget(key);
			s_Floats[key] = value;
			Write();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return s_Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Forget(key);
			s_Strings[key] = value ?? "";
			Write();
		}

		public static bool HasKey(string key)
		{
			return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Forget(key);
			Write();
		}

		public static void DeleteAll()
		{
			s_Ints.Clear();
			s_Floats.Clear();
			s_Strings.Clear();
			Write();
		}

		public static void Save()
		{
			Write();
		}

		static void Forget(string key)
		{
			s_Ints.Remove(key);
			s_Floats.Remove(key);
			s_Strings.Remove(key);
		}

		static string FilePath
		{
			get
			{
				// With no persistent data path set, FilePath is null and nothing is written or
				// read back, so values last only in memory; Unity always keeps them in its own
				// store.
				return string.IsNullOrEmpty(Application.s_PersistentDataPath) ? null : Path.Combine(Application.s_PersistentDataPath, "PlayerPrefs.json");
			}
		}

		// { "ints": {...}, "floats": {...}, "strings": {...} }
		static void Write()
		{
			string path = FilePath;
			if (path == null)
			{
				return;
			}
			StringBuilder text = new StringBuilder();
			JsonWriter writer = new JsonWriter(text);
			writer.PrettyPrint = true;
			writer.WriteObjectStart();
			writer.WritePropertyName("ints");
			writer.WriteObjectStart();
			foreach (KeyValuePair<string, int> pair in s_Ints)
			{
				writer.WritePropertyName(pair.Key);
				writer.Write(pair.Value);
			}
			writer.WriteObjectEnd();
			writer.WritePropertyName("floats");
			writer.WriteObjectStart();
			foreach (KeyValuePair<string, float> pair in s_Floats)
			{
				writer.WritePropertyName(pair.Key);
				writer.Write((double)pair.Value);
			}
			writer.WriteObjectEnd();
			writer.WritePropertyName("strings");
			writer.WriteObjectStart();
			foreach (KeyValuePair<string, string> pair in s_Strings)
			{
				writer.WritePropertyName(pair.Key);
				writer.Write(pair.Value);
			}
			writer.WriteObjectEnd();
			writer.WriteObjectEnd();
			File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
		}

		// Forgets what is in memory and reads the folder's file (EngineHost.Reset).
		internal static void Reload()
		{
			s_Ints.Clear();
			s_Floats.Clear();
			s_Strings.Clear();
			string path = FilePath;
			if (path == null || !File.Exists(path))
			{
				return;
			}
			JsonData data = JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
			if (data.ContainsKey("ints"))
			{
				foreach (string key in data["ints"].Keys)
				{
					JsonData value = data["ints"][key];
					s_Ints[key] = value.IsLong ? (int)(long)value : (int)value;
				}
			}
			if (data.ContainsKey("floats"))
			{
				foreach (string key in data["floats"].Keys)
				{
					JsonData value = data["floats"][key];
					s_Floats[key] = value.IsDouble ? (float)(double)value : value.IsLong ? (float)(long)value : (float)(int)value;
				}
			}
			if (data.ContainsKey("strings"))
			{
				foreach (string key in data["strings"].Keys)
				{
					JsonData value = data["strings"][key];
					s_Strings[key] = value == null ? "" : (string)value;
				}
			}
		}
	}
}
