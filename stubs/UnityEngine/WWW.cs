// Stand-in for UnityEngine's WWW and WWWForm: real HTTP with HttpWebRequest on a background thread (a
// coroutine that yields the WWW waits until isDone). POST when post data is given, with the given headers
// (User-Agent and Cookie go out exactly as given). error is null on success; on an HTTP error status it
// begins with the status code ("404 Not Found"), as Unity's does; on a connection failure it says so.
// assetBundle is an AssetBundle with no assets; LoadFromCacheOrDownload is a plain download.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static int s_InFlight;
		readonly string m_Url;
		volatile bool m_Done;
		HttpWebRequest m_Request;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		Texture2D m_Texture;
		AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null, (Hashtable)null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			m_Url = url;
			Dictionary<string, string> sent = new Dictionary<string, string>();
			if (headers != null)
			{
				foreach (DictionaryEntry entry in headers)
				{
					sent[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
				}
			}
			Interlocked.Increment(ref s_InFlight);
			Thread thread = new Thread(delegate() { Run(postData, sent); });
			thread.IsBackground = true;
			thread.Start();
		}

		// Waits (real time, at most maxMilliseconds) until no request is in flight (EngineHost.Step).
		internal static void WaitForRequests(int maxMilliseconds)
		{
			DateTime end = maxMilliseconds == int.MaxValue ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(maxMilliseconds);
			while (Volatile.Read(ref s_InFlight) > 0 && DateTime.UtcNow < end)
			{
				Thread.Sleep(1);
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url);
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_Done; }
		}

		/// <summary>
		/// Only 0 before the request finishes and 1 after, unlike Unity, whose progress also takes
		/// the values in between while the download runs.
		/// </summary>
		public float progress
		{
			get { return m_Done ? 1f : 0f; }
		}

		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_Done ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		// Header names in capitals, and "STATUS" with the status line, as Unity's.
		public Dictionary<string, string> responseHeaders
		{
			get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); }
		}

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					if (m_Done)
					{
						m_Texture.LoadImage(m_Bytes);
					}
				}
				return m_Texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null)
				{
					m_AssetBundle = new AssetBundle();
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			HttpWebRequest request = m_Request;
			if (!m_Done && request != null)
			{
				request.Abort();
			}
		}

		void Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_Url);
				m_Request = request;
				request.Method = postData != null ? "POST" : "GET";
				request.ServicePoint.Expect100Continue = false;
				foreach (KeyValuePair<string, string> header in headers)
				{
					switch (header.Key.ToLowerInvariant())
					{
					case "user-agent":
						request.UserAgent = header.Value;
						break;
					case "content-type":
						request.ContentType = header.Value;
						break;
					case "accept":
						request.Accept = header.Value;
						break;
					case "referer":
						request.Referer = header.Value;
						break;
					case "content-length":
					case "host":
					case "connection":
						break;
					default:
						request.Headers[header.Key] = header.Value;
						break;
					}
				}
				if (postData != null)
				{
					if (request.ContentType == null)
					{
						request.ContentType = "application/x-www-form-urlencoded";
					}
					request.ContentLength = postData.Length;
					using (Stream body = request.GetRequestStream())
					{
						body.Write(postData, 0, postData.Length);
					}
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					Read(response);
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					using (response)
					{
						Read(response);
						m_Error = (int)response.StatusCode + " " + response.StatusDescription;
					}
				}
				else if (e.Status == WebExceptionStatus.ConnectFailure)
				{
					m_Error = "Couldn't connect to server";
				}
				else if (e.Status == WebExceptionStatus.NameResolutionFailure)
				{
					m_Error = "Couldn't resolve host name";
				}
				else if (e.Status == WebExceptionStatus.Timeout)
				{
					m_Error = "Operation timed out";
				}
				else
				{
					m_Error = e.Message;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref s_InFlight);
			}
		}

		void Read(HttpWebResponse response)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["STATUS"] = "HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " " + response.StatusDescription;
			foreach (string name in response.Headers.AllKeys)
			{
				headers[name.ToUpperInvariant()] = response.Headers[name];
			}
			m_ResponseHeaders = headers;
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				m_Bytes = memory.ToArray();
			}
		}

		// ---------------- escaping ----------------

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		// Letters, digits and "-_." stay; a space becomes '+'; every other byte is %XX.
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			StringBuilder escaped = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
				{
					escaped.Append(c);
				}
				else if (c == ' ')
				{
					escaped.Append('+');
				}
				else
				{
					escaped.Append('%').Append(((int)b).ToString("X2"));
				}
			}
			return escaped.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+')
				{
					bytes.Add((byte)' ');
				}
				else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2]))
				{
					bytes.Add(System.Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					bytes.AddRange(e.GetBytes(c.ToString()));
				}
			}
			return e.GetString(bytes.ToArray());
		}

		static bool IsHex(char c)
		{
			return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
		}
	}

	public sealed class WWWForm
	{
		/// <summary>
		/// One fixed boundary for every form, unlike Unity, whose WWWForm makes a random boundary
		/// for each form it builds.
		/// </summary>
		const string Boundary = "WWWFormBoundary8d2f1c0a";
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		bool m_HasFiles;

		public WWWForm()
		{
		}

		public void AddField(string fieldName, string value)
		{
			m_Names.Add(fieldName);
			m_Values.Add(Encoding.UTF8.GetBytes(value ?? ""));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_HasFiles = true;
			m_Names.Add(fieldName);
			m_Values.Add(contents ?? new byte[0]);
			m_FileNames.Add(fileName ?? fieldName + ".dat");
			m_Types.Add(mimeType ?? "application/octet-stream");
		}

		public Hashtable headers
		{
			get
			{
				Hashtable result = new Hashtable();
				result["Content-Type"] = m_HasFiles ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
				return result;
			}
		}

		// name=value&... escaped as WWW.EscapeURL; multipart/form-data once binary data was added.
		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				if (!m_HasFiles)
				{
					for (int i = 0; i < m_Names.Count; i++)
					{
						string pair = (i > 0 ? "&" : "") + WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i]));
						byte[] bytes = Encoding.UTF8.GetBytes(pair);
						body.Write(bytes, 0, bytes.Length);
					}
					return body.ToArray();
				}
				for (int i = 0; i < m_Names.Count; i++)
				{
					string head = "--" + Boundary + "\r\nContent-Type: " + m_Types[i] + "\r\nContent-disposition: form-data; name=\"" + m_Names[i] + "\""
						+ (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"" : "") + "\r\n\r\n";
					byte[] headBytes = Encoding.UTF8.GetBytes(head);
					body.Write(headBytes, 0, headBytes.Length);
					body.Write(m_Values[i], 0, m_Values[i].Length);
					body.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n");
				body.Write(end, 0, end.Length);
				return body.ToArray();
			}
		}
	}
}
