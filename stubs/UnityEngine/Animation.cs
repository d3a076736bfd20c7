// Stand-in for the Unity engine's Animation (UnityEngine): legacy animation component; no clips are loaded here.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }

		// As in Unity when the named clip is missing: nothing plays and false is returned.
		public bool Play(string animation)
		{
			Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return false;
		}
	}
}
