/*
 * Wraps Unity's scene loading so every switch first records the scene being left, notes whether it
 * was a minigame, and disposes the singletons that scene used. A persistent instance starts the
 * menu at launch. Each load registers OnSceneLoaded, which unsubscribes itself and keeps the
 * loaded scene so SetActiveScene can activate it later.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Game.UI;

namespace Assets.Scripts.Shared
{
    public class SceneManager : Singleton<SceneManager>
    {
        public const string MENU_SCENE = "menu";
        public const string GAME_SCENE = "game";
        public const string LOADING_SCENE = "loading";
        public const string ANIMATION_LOADING = "animLoading";
        public const string POTD_MINIGAME = "PlantGrowing";

        public static string PreviousScene = String.Empty;
        private static bool previousSceneIsMiniGame;

        public static bool PreviousSceneIsMiniGame 
        {
            get { return previousSceneIsMiniGame; }
        }

        /// <summary>
        /// Build indices from this value up count as minigame scenes; with the default of 4,
        /// leaving index 5 sets PreviousSceneIsMiniGame to true.
        /// </summary>
        public static int MiniGameSceneIndex = 4;

        private static Scene loadedScene;

        public static bool MenuSceneRestarted
        {
            // True only when the menu was reloaded from the menu itself.
            get { return PreviousScene.Equals(MENU_SCENE) && ActiveSceneName.Equals(MENU_SCENE); }
        }

        public static string ActiveSceneName
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
        }

        public static int ActiveSceneIndex
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; }
        }

        public static bool IsReturnFromGameScene 
        {
            get { return PreviousScene == GAME_SCENE; }
        }

        void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            LoadSceneAsync(MENU_SCENE);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // PreviousScene must be set before disposePreviousScene runs, because that method
            // decides what to dispose from it.
            PreviousScene = ActiveSceneName;
            previousSceneIsMiniGame = ActiveSceneIndex >= MiniGameSceneIndex;

            disposePreviousScene();
            
            AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            // Subscribing after the call still catches the event, since an async load finishes on
            // a later frame.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            return operation;
        }

        public static AsyncOperation LoadSceneAsync(int index)
        {
            PreviousScene = ActiveSceneName;
            previousSceneIsMiniGame = ActiveSceneIndex >= MiniGameSceneIndex;

            disposePreviousScene();

            AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(index);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            return operation;
        }

        private static void disposePreviousScene()
        {
            // The game scene's Puzzle or the menu's GameManager is disposed; any other scene
            // leaves nothing to clean up.
            if (PreviousScene == GAME_SCENE) Puzzle.Instance.Dispose();
            else if (PreviousScene == MENU_SCENE) GameManager.Dispose();
        }
       

        public static void SetActiveScene()
        {
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadedScene);
        }

        public static bool ActiveSceneIsGame
        {
            get
            {
                return ActiveSceneName.Equals(GAME_SCENE);
            }
        }

        public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
            // The handler removes itself, so each load's subscription fires once.
            loadedScene = scene;
        }
    }
}
