/*
 * Groups the difficulty-mode toggles, turns on the one whose piece count matches the default
 * difficulty, and broadcasts the chosen mode through the static DifficultyInfoUpdater event. The
 * broadcast runs in a coroutine that waits until a listener exists or packages are built. Other
 * classes read each mode's progress and reload all saves through it. The toggle array is indexed
 * by mode number.
 */
using System;
using System.Collections;
using UnityEngine;

public class ModeTogglesHolder : MonoBehaviour
{
	[SerializeField]
	private int DefaultDifficulty = 45;
	[SerializeField]
	private ModeToggleBehavior[] diffcultyToggles;

	[HideInInspector]
	public bool isPackagesBuilded;

	public static Action<int> DifficultyInfoUpdater = null;

	public void Init()
	{
		for (int i = 0; i < diffcultyToggles.Length; i++)
		{
			var diffcultyToggle = diffcultyToggles[i];
			diffcultyToggle.Init();

			// Setting a toggle's value can fire its onChange, so this may already report a mode.
			diffcultyToggle.Toggle.value = (diffcultyToggle.Difficulty == GameState.GetDefaultDifficulty());
		}
	}

	public void UpdateDifficultyForToggles()
	{
		// Restarting the coroutine means quick repeated mode changes produce one pending
		// broadcast, not several.
		StopAllCoroutines();
		StartCoroutine(TogglesDifficultyUpdaterCorutine());
	}

	IEnumerator TogglesDifficultyUpdaterCorutine()
	{
		// Polls on each fixed update until a listener subscribes or packages are marked as built.
		// Once either holds, it stops waiting.
		while(DifficultyInfoUpdater == null && !isPackagesBuilded)
			yield return new WaitForFixedUpdate();

		if (DifficultyInfoUpdater != null)
			DifficultyInfoUpdater(GameState.Mode);
	}

	public void UpdateMode()
	{
		for(int i = 0; i < diffcultyToggles.Length; i++)
		{
			var diffcultyToggle = diffcultyToggles[i];

			diffcultyToggle.UpdateLabels();
			diffcultyToggle.Toggle.value = (diffcultyToggle.Difficulty == GameState.GetDefaultDifficulty());
		}
	}

	public float GetModeProgress(int mode)
	{
		// The mode is used as the array index, so array order must match mode numbers.
		return diffcultyToggles[mode].ProgressGame.value;
	}

	public void UpdateStateSaves()
	{
		foreach (var modeToggleBehavior in diffcultyToggles)
		{
			modeToggleBehavior.SetProgress();
		}
	}

	public void Dispose()
	{
		// Clears the static rotation callback, dropping every subscriber to it.
		RotationToggle.UpdateActiveDifficulty = null;
	}
}
