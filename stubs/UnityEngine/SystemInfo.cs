// Stand-in for the Unity engine's SystemInfo (UnityEngine): a phone GPU's texture size limit.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int maxTextureSize
		{
			get { return 4096; }
		}
	}
}
