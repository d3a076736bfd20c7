// Stand-in for the Unity engine's TextAsset (UnityEngine): a text file from Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
