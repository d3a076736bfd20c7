// Stand-in for the Unity engine's TextAsset (UnityEngine): a text file from Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }

		public override string ToString()
		{
			return text;
		}
	}
}
