/*
 * Shows SaveGameManager's progress updates on a child UIProgressBar, which receives each reported
 * value, and turns its object off if there is no bar.
 */
using UnityEngine;

public class GameProgressUpdater : MonoBehaviour
{
	private UIProgressBar _progressBar;

	private void Awake()
	{
		_progressBar = GetComponentInChildren<UIProgressBar>();

		if (_progressBar == null)
			gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		SaveGameManager.OnGameProgressUpdated += onProgressUpdated;
	}

	private void OnDisable()
	{
		SaveGameManager.OnGameProgressUpdated -= onProgressUpdated;
	}

	private void onProgressUpdated(float progress)
	{
		_progressBar.value = progress;
	}
}
