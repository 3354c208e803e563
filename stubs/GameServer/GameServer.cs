// Stand-in for the game's PHP game server and REST API server: listens on 127.0.0.1, decrypts the
// form field "d" as NorvaNoServer.EncryptRJ256 encrypts it, logs each request with its parameters and
// answers from files under the data folder named after the request path. Game-server replies are
// encrypted as NorvaNoServer.DecryptRJ256 reads them; api/rest/ replies are plain JSON; assets/, _banner/
// and rss/ (the news feed) files are served as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
	public class GameServer
	{
		public List<string> RequestLog = new List<string>();

		string dataFolder;
		string key;
		string iv;
		int port;
		HttpListener listener;
		Thread thread;
		Dictionary<string, int> statuses = new Dictionary<string, int>();

		public GameServer(string dataFolder, int port, string key, string iv)
		{
			this.dataFolder = Path.GetFullPath(dataFolder);
			this.port = port;
			this.key = key;
			this.iv = iv;
		}

		public int Port
		{
			get { return port; }
		}

		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		public void Start()
		{
			if (port == 0)
			{
				// HttpListener cannot take port 0, so a free port is found first.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start();
			Console.WriteLine("[GameServer] listening on " + BaseUrl);
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}

		public void SetStatus(string path, int status)
		{
			lock (statuses)
			{
				statuses[NormalisePath(path)] = status;
			}
		}

		public void ClearStatus()
		{
			lock (statuses)
			{
				statuses.Clear();
			}
		}

		void Listen()
		{
			HttpListener l = listener;
			while (l.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = l.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("[GameServer] error: " + e);
					try
					{
						Answer(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes("500 " + e.Message));
					}
					catch (Exception)
					{
					}
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string rawUrl = request.RawUrl;
			string query = string.Empty;
			int q = rawUrl.IndexOf('?');
			if (q >= 0)
			{
				query = rawUrl.Substring(q + 1);
				rawUrl = rawUrl.Substring(0, q);
			}
			string path = NormalisePath(Uri.UnescapeDataString(rawUrl));

			List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
			string body = string.Empty;
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
			}
			List<KeyValuePair<string, string>> fields = ParseForm(body);
			foreach (KeyValuePair<string, string> field in fields)
			{
				if (field.Key == "d")
				{
					string plain = TryDecrypt(field.Value);
					if (plain != null)
					{
						parameters.AddRange(ParsePlain(plain));
						continue;
					}
				}
				parameters.Add(field);
			}
			parameters.AddRange(ParseForm(query));

			string line = path + " {" + JoinParameters(parameters) + "}";
			Console.WriteLine("[GameServer] " + request.HttpMethod + " " + line);
			lock (RequestLog)
			{
				RequestLog.Add(line);
			}

			int status = 0;
			lock (statuses)
			{
				statuses.TryGetValue(path, out status);
			}
			if (status != 0)
			{
				Answer(context.Response, status, "text/plain", Encoding.UTF8.GetBytes(status + " set by SetStatus"));
				return;
			}

			string relative = path.TrimStart('/');
			if (relative.StartsWith("assets/") || relative.StartsWith("_banner/") || relative.StartsWith("rss/"))
			{
				string file = Path.Combine(dataFolder, relative);
				if (!File.Exists(file))
				{
					NotFound(context.Response, path);
					return;
				}
				string type = relative.EndsWith(".jpg") ? "image/jpeg" : relative.EndsWith(".xml") ? "application/rss+xml" : "application/octet-stream";
				Answer(context.Response, 200, type, File.ReadAllBytes(file));
				return;
			}

			string jsonFile = FindDataFile(relative, parameters);
			if (jsonFile == null)
			{
				NotFound(context.Response, path);
				return;
			}
			string json = File.ReadAllText(jsonFile, Encoding.UTF8).Replace("{BaseUrl}", BaseUrl);
			if (relative.StartsWith("api/rest/"))
			{
				Answer(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(json));
			}
			else
			{
				Answer(context.Response, 200, "text/plain", Encoding.ASCII.GetBytes(Encrypt(json)));
			}
		}

		/// <summary>
		/// "&lt;path&gt;@&lt;name&gt;=&lt;value&gt;.json" (conditions may repeat: "@a=1@b=2") is taken when the
		/// request has every one of those parameters with that value; otherwise "&lt;path&gt;.json".
		/// </summary>
		string FindDataFile(string relative, List<KeyValuePair<string, string>> parameters)
		{
			string baseFile = Path.Combine(dataFolder, relative + ".json");
			string folder = Path.GetDirectoryName(baseFile);
			string leaf = Path.GetFileName(relative);
			string best = null;
			int bestCount = 0;
			if (leaf.Length > 0 && Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string name = Path.GetFileName(file);
					if (!name.StartsWith(leaf + "@") || !name.EndsWith(".json"))
					{
						continue;
					}
					string[] conditions = name.Substring(leaf.Length + 1, name.Length - leaf.Length - 6).Split('@');
					bool match = true;
					foreach (string condition in conditions)
					{
						int eq = condition.IndexOf('=');
						if (eq < 0 || !HasParameter(parameters, condition.Substring(0, eq), condition.Substring(eq + 1)))
						{
							match = false;
							break;
						}
					}
					if (match && conditions.Length > bestCount)
					{
						best = file;
						bestCount = conditions.Length;
					}
				}
			}
			if (best != null)
			{
				return best;
			}
			return File.Exists(baseFile) ? baseFile : null;
		}

		static bool HasParameter(List<KeyValuePair<string, string>> parameters, string name, string value)
		{
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				if (parameter.Key == name && parameter.Value == value)
				{
					return true;
				}
			}
			return false;
		}

		static string NormalisePath(string path)
		{
			StringBuilder builder = new StringBuilder("/");
			foreach (string part in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (builder.Length > 1)
				{
					builder.Append('/');
				}
				builder.Append(part);
			}
			return builder.ToString();
		}

		/// <summary>
		/// An urlencoded form body or query string.
		/// </summary>
		static List<KeyValuePair<string, string>> ParseForm(string text)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				list.Add(new KeyValuePair<string, string>(Unescape(name), Unescape(value)));
			}
			return list;
		}

		static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		/// <summary>
		/// The client's plaintext "k=v&amp;k2=v2", read as PHP's parse_str reads it: names and values
		/// are urldecoded ('+' is a space).
		/// </summary>
		static List<KeyValuePair<string, string>> ParsePlain(string text)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				list.Add(new KeyValuePair<string, string>(Unescape(eq < 0 ? pair : pair.Substring(0, eq)), Unescape(eq < 0 ? string.Empty : pair.Substring(eq + 1))));
			}
			return list;
		}

		static string JoinParameters(List<KeyValuePair<string, string>> parameters)
		{
			StringBuilder builder = new StringBuilder();
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				if (builder.Length > 0)
				{
					builder.Append(", ");
				}
				builder.Append(parameter.Key).Append('=').Append(parameter.Value);
			}
			return builder.ToString();
		}

		RijndaelManaged CreateRijndael()
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = 256;
			rijndael.BlockSize = 256;
			return rijndael;
		}

		/// <summary>
		/// Null when the field is not Base64 of whole 32-byte blocks (then it is kept as a plain field).
		/// </summary>
		string TryDecrypt(string field)
		{
			byte[] data;
			try
			{
				// A '+' that reached here unescaped became a space; Base64 has no spaces.
				data = Convert.FromBase64String(field.Replace(' ', '+'));
			}
			catch (FormatException)
			{
				return null;
			}
			if (data.Length % 32 != 0)
			{
				return null;
			}
			using (RijndaelManaged rijndael = CreateRijndael())
			using (ICryptoTransform decryptor = rijndael.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)))
			{
				byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
				return Encoding.UTF8.GetString(plain).TrimEnd('\0');
			}
		}

		/// <summary>
		/// Pads the text with spaces to whole 32-byte blocks, so the client's DecryptRJ256 gets the JSON
		/// back without trailing NULs.
		/// </summary>
		string Encrypt(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			int padded = (bytes.Length + 31) / 32 * 32;
			byte[] data = new byte[padded];
			Array.Copy(bytes, data, bytes.Length);
			for (int i = bytes.Length; i < padded; i++)
			{
				data[i] = (byte)' ';
			}
			using (RijndaelManaged rijndael = CreateRijndael())
			using (ICryptoTransform encryptor = rijndael.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)))
			{
				return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
			}
		}

		void NotFound(HttpListenerResponse response, string path)
		{
			Console.WriteLine("[GameServer] 404 " + path + " (no data file)");
			Answer(response, 404, "text/plain", Encoding.UTF8.GetBytes("404 no data file for " + path));
		}

		static void Answer(HttpListenerResponse response, int status, string contentType, byte[] body)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}
	}
}
