// Stand-in for the Unity engine's audio (UnityEngine): clips hold their length; sources play nothing audible.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}
}
