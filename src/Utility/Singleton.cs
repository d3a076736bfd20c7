/*
 * Provides two singleton bases. The first is a Unity component whose Instance finds the single
 * object of type T in the scene or creates a persistent one. The second is built on
 * AbstractSingleton and holds an MD5 helper whose hashing methods share one provider and one
 * string builder.
 */
using System.Linq;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				// With several copies, all are destroyed and a fresh one is created; with none,
				// one is created. A single found copy is renamed after the type and reused,
				// without DontDestroyOnLoad.
				T[] results = FindObjectsOfType(typeof(T)) as T[];

				if (results.Length == 0)
				{
				}
				else if (results.Length == 1)
				{
					instance = results[0];
					instance.gameObject.name = typeof(T).Name;
					return instance;
				}
				else
				{
					Debug.LogError("Class " + typeof(T).Name + " exists multiple times in violation of singleton pattern. Destroying all copies");
					foreach (var item in results)
					{
						Destroy(item.gameObject);
					}
				}

				var go = new GameObject(typeof(T).Name, typeof(T));
				instance = go.GetComponent<T>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
        set
        {
            instance = value;
        }
	}
}



namespace Utility
{
	using System.Security.Cryptography;
	using System.Text;
	using Utils;

	public class EncodingService : AbstractSingleton<EncodingService>
	{
		private static UTF8Encoding UTF8
		{
			get
			{
				return Instance.utf8Encoding;
			}
		}

		private static MD5CryptoServiceProvider MD5Provider
		{
			get
			{
				return Instance.md5CryptoServiceProvider;
			}
		}

		private static StringBuilder MD5Builder 
		{
			get
			{
				return Instance.md5StringBuilder;
			}
		}
		
		public static string GetMD5Hash(byte[] input)
		{
			var MD5Hash = MD5Provider.ComputeHash(input);
			// The shared builder is cleared before each hash, so calls must not overlap across
			// threads.
			MD5Builder.Length = 0;
			for (var i = 0; i < MD5Hash.Length; i++)
				MD5Builder.Append((MD5Hash[i]).ToString("x2"));
			// x2 gives two lowercase hex digits per byte, so the 16 MD5 bytes always make exactly
			// 32 characters.
			return MD5Builder.ToString().PadLeft(32, '0');
		}

		public static string GetMD5Hash(string input)
		{
			var bytes = UTF8.GetBytes(input);
			return GetMD5Hash(bytes);
		}

		private readonly UTF8Encoding utf8Encoding = new UTF8Encoding();
		private readonly MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
		private readonly StringBuilder md5StringBuilder = new StringBuilder(32);
	}
}
