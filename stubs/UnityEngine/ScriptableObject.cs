// Stand-in for the Unity engine's ScriptableObject (UnityEngine): a data object outside the scene.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
