// The start: runs the game's title scene (or, with --scene <name>, that scene alone, as the editor plays one
// scene; --screen <width>x<height> sizes the screen) on the engine stand-in, with the game server stand-in in
// the same process unless --no-server is given, and reads typed lines:
//   click <path>, touch [<x> <y>], hold <path>, type <path> <text>, key <KeyCode>, wait <seconds>, tree, quit
using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;

public static class Program
{
	// Game time run after each typed line, so its effects show before the next prompt.
	private const float SettleSeconds = 1f;
	// How long hold keeps the finger down: past the half second that makes a long press.
	private const float HoldSeconds = 1f;

	public static int Main(string[] args)
	{
		string settingsFile = Path.Combine(Settings.StartFolder, "settings.json");
		bool withServer = true;
		string scene = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--settings" && i + 1 < args.Length)
			{
				settingsFile = args[++i];
			}
			else if (args[i] == "--scene" && i + 1 < args.Length)
			{
				scene = args[++i];
			}
			else if (args[i] == "--screen" && i + 1 < args.Length)
			{
				// <width>x<height>, as the editor's game view is sized for a device.
				string[] size = args[++i].Split('x');
				Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
			}
			else if (args[i] == "--no-server")
			{
				withServer = false;
			}
		}
		Settings settings = Settings.Load(settingsFile);

		GameServer server = null;
		if (withServer)
		{
			server = new GameServer(settings.Data, settings.Port, settings.Key, settings.IV);
			server.Start();
		}

		Host.Setup(settings, scene);
		Host.Run(2f);
		Console.WriteLine("> commands: click <path> | touch [<x> <y>] | hold <path> | type <path> <text> | key <KeyCode> | wait <seconds> | tree | quit");
		string line;
		while (!EngineHost.QuitRequested && (line = Prompt()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			if (line == "quit")
			{
				break;
			}
			Execute(line);
		}
		if (server != null)
		{
			server.Stop();
		}
		return 0;
	}

	private static string Prompt()
	{
		Console.Write("> ");
		return Console.ReadLine();
	}

	private static void Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
		case "click":
			if (parts.Length < 2)
			{
				Console.WriteLine("usage: click <path>");
				return;
			}
			TouchScreen.Tap(line.Substring(line.IndexOf(' ') + 1).Trim());
			Host.Run(SettleSeconds);
			break;
		case "touch":
			float x;
			float y;
			string[] at = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (at.Length == 3 && float.TryParse(at[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
				&& float.TryParse(at[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
			{
				TouchScreen.Touch(x, y);
			}
			else
			{
				TouchScreen.Touch();
			}
			Host.Run(SettleSeconds);
			break;
		case "hold":
			if (parts.Length < 2)
			{
				Console.WriteLine("usage: hold <path>");
				return;
			}
			if (TouchScreen.Press(line.Substring(line.IndexOf(' ') + 1).Trim()))
			{
				Host.Run(HoldSeconds);
				TouchScreen.Release();
			}
			Host.Run(SettleSeconds);
			break;
		case "type":
			if (parts.Length < 3)
			{
				Console.WriteLine("usage: type <path> <text>");
				return;
			}
			TouchScreen.Type(parts[1], parts[2]);
			Host.Run(SettleSeconds);
			break;
		case "key":
			KeyCode key;
			if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out key))
			{
				Console.WriteLine("usage: key <KeyCode>");
				return;
			}
			EngineHost.PressKey(key);
			Host.Run(SettleSeconds);
			break;
		case "wait":
			float seconds;
			if (parts.Length < 2 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
			{
				Console.WriteLine("usage: wait <seconds>");
				return;
			}
			Host.Run(seconds);
			break;
		case "tree":
			Console.Write(TouchScreen.Tree());
			break;
		default:
			Console.WriteLine("unknown command: " + parts[0]);
			break;
		}
	}
}
