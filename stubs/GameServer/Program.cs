// Stand-in for the game's PHP game server and REST API server: the exe around GameServer.
// GameServer.exe [--settings file] [--port N] [--data dir] [--key k] [--iv v]; options win over the
// settings file ("port", "key", "iv", "data"; a relative "data" is relative to the settings file's
// folder). Runs until killed or until a line "quit" on stdin.
using System;
using System.IO;
using System.Threading;
using LitJson;

namespace GameServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string exeFolder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
			int port = 8089;
			string data = Path.GetFullPath(Path.Combine(exeFolder, "../../../data"));
			string key = "0123456789abcdef0123456789abcdef";
			string iv = "fedcba9876543210fedcba9876543210";

			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--settings")
				{
					string file = Path.GetFullPath(args[i + 1]);
					JsonData settings = JsonMapper.ToObject(File.ReadAllText(file));
					if (settings.ContainsKey("port"))
						port = int.Parse(settings["port"].ToString());
					if (settings.ContainsKey("key"))
						key = settings["key"].ToString();
					if (settings.ContainsKey("iv"))
						iv = settings["iv"].ToString();
					if (settings.ContainsKey("data"))
						data = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), settings["data"].ToString()));
				}
			}
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--settings":
					break;
				case "--port":
					port = int.Parse(args[i + 1]);
					break;
				case "--data":
					data = Path.GetFullPath(args[i + 1]);
					break;
				case "--key":
					key = args[i + 1];
					break;
				case "--iv":
					iv = args[i + 1];
					break;
				default:
					Console.WriteLine("usage: GameServer.exe [--settings file] [--port N] [--data dir] [--key k] [--iv v]");
					return 1;
				}
			}
			if (args.Length % 2 != 0)
			{
				Console.WriteLine("usage: GameServer.exe [--settings file] [--port N] [--data dir] [--key k] [--iv v]");
				return 1;
			}

			GameServer server = new GameServer(data, port, key, iv);
			server.Start();
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
				{
					server.Stop();
					return 0;
				}
			}
			// stdin closed: keep running until killed.
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
