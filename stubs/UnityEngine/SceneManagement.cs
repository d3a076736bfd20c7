// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes are built by builders registered with Host.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseSceneLoaded(Scene scene)
		{
			// The mode is always Single here, unlike Unity, which passes the mode the scene was
			// loaded with.
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}

		public static Scene GetActiveScene()
		{
			return Host.activeScene;
		}

		public static bool SetActiveScene(Scene scene)
		{
			// This only reports whether the scene is already the active one and changes nothing,
			// unlike Unity, which makes a loaded scene active.
			return scene.name == Host.activeScene.name;
		}

		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadSceneAsync(sceneBuildIndex);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = Host.SceneIndex(sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return LoadSceneAsync(index);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= Host.SceneCount)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			Host.QueueLoad(sceneBuildIndex, op);
			return op;
		}
	}
}
