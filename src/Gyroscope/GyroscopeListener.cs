/*
 * Enables the gyroscope only after the scene named "menu" loads, rechecking on each scene load
 * while this component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gyroscope
{
	public class GyroscopeListener : MonoBehaviour
	{
		void OnEnable()
		{
			SceneManager.sceneLoaded += OnLevelFinishedLoading;
		}

		void OnDisable()
		{
			SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		}

		void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			Input.gyro.enabled = scene.name.Equals("menu");
		}
	}
}
