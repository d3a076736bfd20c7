// The game's scenes as the player builds them: the root objects with the game's own components that the code expects
// in each scene (loading, menu, game), registered with the Unity stand-in's Host.
using System;
using Assets.Scripts.Shared;
using Game.UI;
using Tips.LoadingTip;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Scenes
	{
		public static void Register()
		{
			Host.RegisterScene(SceneManager.LOADING_SCENE, BuildLoading);
			Host.RegisterScene(SceneManager.MENU_SCENE, BuildMenu);
			Host.RegisterScene(SceneManager.GAME_SCENE, BuildGame);
		}

		// Loads the first scene and runs its first frame.
		public static void Start()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(SceneManager.LOADING_SCENE);
			Host.Step();
		}

		// ImagesSaver begins the scene: it copies the prepacked sets into the data folder, then loads the menu.
		// FeatureManager lives here: its feature list is static and filled once, and the menu reads its instance while it awakes.
		static void BuildLoading()
		{
			GameObject uiRoot = UIRootWithCamera();
			GameObject loadingView = Instantiate("Prefabs/UI/LoadingView", uiRoot);
			loadingView.AddComponent<LoadingTips>().TipsLabel = loadingView.GetComponentInChildren<UILabel>(true);
			GameObject tips = TipsManager();
			GameObject features = Root("FeatureManager", typeof(FeatureManager));
			GameObject saver = Root("ImagesSaver", typeof(ImagesSaver));
			Activate(uiRoot, tips, features, saver);
		}

		// GameManager begins the scene: it sets up the UI manager and pushes the main menu.
		static void BuildMenu()
		{
			GameObject uiRoot = UIRootWithCamera();
			GameObject background = Child("Background", uiRoot, typeof(UITexture), typeof(BackgroundGameObject));
			background.GetComponent<UITexture>().depth = -100;
			background.GetComponent<UITexture>().SetDimensions(1280, 720);
			GameObject tips = TipsManager();
			GameObject manager = Root("GameManager", typeof(GameManager));
			Activate(uiRoot, tips, manager);
		}

		static void BuildGame()
		{
		}

		static GameObject UIRootWithCamera()
		{
			GameObject root = Root("UI Root", typeof(UIRoot), typeof(UIPanel));
			GameObject cameraObject = Child("Camera", root, typeof(Camera), typeof(UICamera));
			Camera camera = cameraObject.GetComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			cameraObject.AddComponent<ServiceLocator>().root = root;
			return root;
		}

		static GameObject TipsManager()
		{
			GameObject go = Root("LoadingTipsManager", typeof(LoadingTipsManager));
			go.GetComponent<LoadingTipsManager>().tipsFile = Resources.Load<TextAsset>("Texts/LoadingTips");
			return go;
		}

		// A scene root, inactive until the scene is complete, so that it awakes with its fields set.
		static GameObject Root(string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		static GameObject Child(string name, GameObject parent, params Type[] components)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		static GameObject Instantiate(string prefab, GameObject parent)
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>(prefab), parent.transform);
			go.name = go.name.Replace("(Clone)", "");
			return go;
		}

		// Fills the references the scene leaves empty, then wakes the roots in the given order.
		static void Activate(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
				PrefabDescription.Fill(root);
			foreach (GameObject root in roots)
				root.SetActive(true);
		}
	}
}
