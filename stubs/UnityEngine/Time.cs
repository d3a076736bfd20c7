// Stand-in for the Unity engine's Time (UnityEngine): a clock that advances a fixed 1/30 s per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Step;
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; } = Step;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = Step;
	}
}
