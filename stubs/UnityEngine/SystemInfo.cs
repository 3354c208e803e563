// Stand-in for UnityEngine's SystemInfo: the device id is made once per data folder and kept in
// "DeviceId.txt" under Application.persistentDataPath, so it stays the same across starts.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		static string s_DeviceId;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceId == null)
				{
					string folder = Application.s_PersistentDataPath;
					string path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "DeviceId.txt");
					if (path != null && File.Exists(path))
					{
						s_DeviceId = File.ReadAllText(path).Trim();
					}
					else
					{
						s_DeviceId = Guid.NewGuid().ToString("N");
						if (path != null)
						{
							File.WriteAllText(path, s_DeviceId);
						}
					}
				}
				return s_DeviceId;
			}
		}

		internal static void Reset()
		{
			s_DeviceId = null;
		}
	}
}
