// The start's settings: where the game and API servers are, the protocol key and IV, the Resources
// folder, the server stand-in's data folder and the folder the device keeps its files in. Relative
// paths are relative to the settings file's folder.
using System.IO;
using LitJson;

public class Settings
{
	public string GameServerUrl = "http://127.0.0.1:8089/";
	public string ApiServerUrl = "http://127.0.0.1:8089/";
	public string Key = "0123456789abcdef0123456789abcdef";
	public string IV = "fedcba9876543210fedcba9876543210";
	public int Port = 8089;
	public string Resources;
	public string Data;
	public string Persistent;

	/// <summary>
	/// The start/ folder of the checkout the program was built from.
	/// </summary>
	public static string StartFolder
	{
		get
		{
			string folder = Path.GetDirectoryName(new System.Uri(typeof(Settings).Assembly.CodeBase).LocalPath);
			while (!File.Exists(Path.Combine(folder, "start/settings.json")))
			{
				folder = Path.GetDirectoryName(folder);
			}
			return Path.Combine(folder, "start");
		}
	}

	public static Settings Load(string file)
	{
		string folder = Path.GetDirectoryName(Path.GetFullPath(file));
		JsonData json = JsonMapper.ToObject(File.ReadAllText(file));
		Settings settings = new Settings();
		settings.GameServerUrl = Read(json, "gameServerUrl", settings.GameServerUrl);
		settings.ApiServerUrl = Read(json, "apiServerUrl", settings.ApiServerUrl);
		settings.Key = Read(json, "key", settings.Key);
		settings.IV = Read(json, "iv", settings.IV);
		settings.Port = int.Parse(Read(json, "port", settings.Port.ToString()));
		settings.Resources = Path.GetFullPath(Path.Combine(folder, Read(json, "resources", "../src/Resources")));
		settings.Data = Path.GetFullPath(Path.Combine(folder, Read(json, "data", "../stubs/GameServer/data")));
		settings.Persistent = Path.GetFullPath(Path.Combine(folder, Read(json, "persistent", "Data")));
		return settings;
	}

	private static string Read(JsonData json, string key, string fallback)
	{
		return json.Keys.Contains(key) && json[key] != null ? json[key].ToString() : fallback;
	}
}
