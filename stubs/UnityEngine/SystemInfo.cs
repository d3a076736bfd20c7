// Stand-in for the Unity engine's SystemInfo (UnityEngine): a phone GPU's texture size limit, and a device id that is one per data folder.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int maxTextureSize
		{
			get { return 4096; }
		}

		// The hash of the data folder's path, so that two data folders are two devices.
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath))).ToLowerInvariant(); }
		}
	}
}
