// Stand-in for UnityEngine's Resources, TextAsset and AssetBundle. Resources reads the folder the host set
// (src/Resources). For a path (no extension): "<path>.prefab.json" (or a "<path>.json" holding a prefab
// description) is built by PrefabLoader into an inactive template, kept, and returned as the prefab (a
// component type gives that component of it); "<path>.txt/.json/.xml/.bytes/.csv" is a TextAsset;
// "<path>.png/.jpg" asked as a Texture (or untyped) is decoded. Art (Texture, Sprite, Material, AudioClip,
// Shader, Font, ...) that is not on disk comes back as a blank object of the asked type named after the
// path's last part, since the art exists in the real project; a missing GameObject or TextAsset is null.
// An AssetBundle here holds no assets (AssetLoader then falls back to Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}

	public sealed class AssetBundle : Object
	{
		public Object Load(string name)
		{
			return null;
		}

		public Object Load(string name, Type type)
		{
			return null;
		}

		public Object[] LoadAll()
		{
			return new Object[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public sealed class Resources
	{
		internal static string s_Root = "";
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv" };
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadFromDisk(path, systemTypeInstance);
			if ((object)asset == null && IsArt(systemTypeInstance))
			{
				asset = Placeholder(path, systemTypeInstance);
			}
			return asset;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string folder = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
			if (Directory.Exists(folder))
			{
				List<string> seen = new List<string>();
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				{
					string relative = file.Substring(s_Root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
					string assetPath = StripExtension(relative);
					if (assetPath == null || seen.Contains(assetPath))
					{
						continue;
					}
					seen.Add(assetPath);
					Object asset = LoadFromDisk(assetPath, systemTypeInstance);
					if ((object)asset != null)
					{
						found.Add(asset);
					}
				}
			}
			else if (FindFile(path, s_TextExtensions) != null || FindFile(path, s_ImageExtensions) != null || FindPrefab(path) != null)
			{
				Object asset = Load(path, systemTypeInstance);
				if ((object)asset != null)
				{
					found.Add(asset);
				}
			}
			return found.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				result[i] = (T)all[i];
			}
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.m_IsDone = true;
			return operation;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		// ---------------- lookup ----------------

		static string StripExtension(string relative)
		{
			if (relative.EndsWith(".prefab.json"))
			{
				return relative.Substring(0, relative.Length - ".prefab.json".Length);
			}
			string extension = Path.GetExtension(relative).ToLowerInvariant();
			if (Array.IndexOf(s_TextExtensions, extension) < 0 && Array.IndexOf(s_ImageExtensions, extension) < 0)
			{
				return null;
			}
			return relative.Substring(0, relative.Length - extension.Length);
		}

		static string FindFile(string path, string[] extensions)
		{
			string basePath = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
			foreach (string extension in extensions)
			{
				if (File.Exists(basePath + extension))
				{
					return basePath + extension;
				}
			}
			return null;
		}

		// "<path>.prefab.json", or a "<path>.json" whose top level is an object with "components" or
		// "children" (a prefab description rather than data).
		internal static string FindPrefab(string path)
		{
			string basePath = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
			if (File.Exists(basePath + ".prefab.json"))
			{
				return basePath + ".prefab.json";
			}
			if (File.Exists(basePath + ".json"))
			{
				string text = File.ReadAllText(basePath + ".json", Encoding.UTF8);
				if (text.TrimStart().StartsWith("{") && (text.Contains("\"components\"") || text.Contains("\"children\"")))
				{
					return basePath + ".json";
				}
			}
			return null;
		}

		static bool Wants(Type asked, Type kind)
		{
			return asked.IsAssignableFrom(kind);
		}

		static Object LoadFromDisk(string path, Type type)
		{
			if (string.IsNullOrEmpty(path) || s_Root == null)
			{
				return null;
			}
			bool component = typeof(Component).IsAssignableFrom(type);
			if (component || Wants(type, typeof(GameObject)))
			{
				string prefabFile = FindPrefab(path);
				if (prefabFile != null)
				{
					GameObject template = (GameObject)Cached("prefab:" + path, delegate
					{
						return PrefabLoader.Build(File.ReadAllText(prefabFile, Encoding.UTF8), prefabFile);
					});
					return component ? (Object)template.GetComponent(type) : template;
				}
			}
			if (Wants(type, typeof(TextAsset)))
			{
				string textFile = FindFile(path, s_TextExtensions);
				if (textFile != null)
				{
					return Cached("text:" + path, delegate
					{
						TextAsset asset = new TextAsset();
						asset.name = LastPart(path);
						asset.m_Bytes = File.ReadAllBytes(textFile);
						return asset;
					});
				}
			}
			if (Wants(type, typeof(Texture2D)))
			{
				string imageFile = FindFile(path, s_ImageExtensions);
				if (imageFile != null)
				{
					return Cached("texture:" + path, delegate
					{
						Texture2D texture = new Texture2D(2, 2);
						texture.LoadImage(File.ReadAllBytes(imageFile));
						texture.name = LastPart(path);
						return texture;
					});
				}
			}
			return null;
		}

		static Object Cached(string key, Func<Object> load)
		{
			Object asset;
			if (!s_Cache.TryGetValue(key, out asset))
			{
				asset = load();
				s_Cache[key] = asset;
			}
			return asset;
		}

		static string LastPart(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		// Art types: assets that are neither objects in a scene nor text.
		static bool IsArt(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
				&& !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
				&& !typeof(TextAsset).IsAssignableFrom(type) && type != typeof(AssetBundle);
		}

		static Object Placeholder(string path, Type type)
		{
			return Cached("blank:" + type.FullName + ":" + path, delegate
			{
				Object asset;
				if (type == typeof(Texture) || type == typeof(Texture2D))
				{
					asset = new Texture2D(2, 2);
				}
				else if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					asset = (Object)Activator.CreateInstance(type, true);
				}
				else
				{
					asset = (Object)FormatterServices.GetUninitializedObject(type);
					asset.m_InstanceID = Object.NextInstanceID();
				}
				asset.name = LastPart(path);
				return asset;
			});
		}

		// Forgets loaded assets and templates and reads from this folder from now on (EngineHost.Reset).
		internal static void Reset(string root)
		{
			s_Root = root ?? "";
			foreach (Object asset in s_Cache.Values)
			{
				GameObject template = asset as GameObject;
				if ((object)template != null)
				{
					EngineCore.DestroyNow(template);
				}
			}
			s_Cache.Clear();
		}
	}
}
