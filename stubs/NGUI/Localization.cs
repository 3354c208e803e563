// Stand-in for NGUI's Localization: looks keys up in the current language's text. A language is a TextAsset named
// after it: one of `languages`, or Resources "Localization/<Language>" (src/Resources/Localization/<Language>.txt).
// Its lines are `key = value` (key and value may be in double quotes, a trailing ';' is allowed); blank lines and
// lines starting with // are skipped; \n in a value is a line break. A key that is not there (or no language file
// at all) gives the key itself. The starting language is the one saved in PlayerPrefs "Language" when it exists,
// else startingLanguage, else the first of `languages`; when `languages` is empty it is filled with the TextAssets
// in Resources "Localization". Changing currentLanguage saves it and re-localizes every UILocalize.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>
	/// The Localization in the scene, made (on an object kept across scene loads) when there is none.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<Localization>();
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string startingLanguage = "Japanese";
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		if (languages == null || languages.Length == 0) languages = Resources.LoadAll<TextAsset>("Localization");

		string saved = PlayerPrefs.GetString("Language", "");
		if (saved.Length > 0 && FindLanguage(saved) != null) Load(saved);
		else if (FindLanguage(startingLanguage) != null || languages == null || languages.Length == 0) Load(startingLanguage);
		else Load(languages[0].name);
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			Load(value);
			PlayerPrefs.SetString("Language", value);
			foreach (UILocalize loc in FindObjectsOfType<UILocalize>()) loc.Localize();
		}
	}

	TextAsset FindLanguage(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		if (languages != null)
		{
			foreach (TextAsset asset in languages)
			{
				if (asset != null && asset.name == name) return asset;
			}
		}
		return Resources.Load<TextAsset>("Localization/" + name);
	}

	void Load(string language)
	{
		mLanguage = language;
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = FindLanguage(language);
		if (asset == null)
		{
			Debug.Log("Localization: no text for language '" + language + "' (Resources/Localization/" + language + ".txt): keys are shown as they are");
			return;
		}
		Parse(asset.text, mDictionary);
	}

	static void Parse(string text, Dictionary<string, string> dict)
	{
		if (text == null) return;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = Unquote(line.Substring(0, eq).Trim());
			string val = line.Substring(eq + 1).Trim();
			if (val.EndsWith(";") && val.Length > 1 && val[val.Length - 2] == '"') val = val.Substring(0, val.Length - 1);
			val = Unquote(val).Replace("\\n", "\n");
			dict[key] = val;
		}
	}

	static string Unquote(string s)
	{
		if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
		return s;
	}

	/// <summary>
	/// The text for the key in the current language, or the key itself when there is none.
	/// </summary>
	public string Get(string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	public bool HasKey(string key)
	{
		return key != null && mDictionary.ContainsKey(key);
	}
}
