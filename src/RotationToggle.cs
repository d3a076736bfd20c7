/*
 * Keeps a pair of rotation on/off toggles for one picture, in step with the difficulty chosen.
 * While enabled, it listens for mode broadcasts and sets the toggles and the global rotation flag
 * from the picture's stored rotation state for that difficulty. When the user picks a side, it
 * writes the global flag and raises the static UpdateActiveDifficulty callback.
 */
using System;
using UnityEngine;

public class RotationToggle : MonoBehaviour
{

	[SerializeField]
	private UIToggle disableRotationToggle;
	[SerializeField]
	private UIToggle enableRotationToggle;

	private DLC.Picture pic;
    private int _difficulty;
	private bool isInit;
    /// <summary>
    /// Static, so it is shared by every instance; ModeTogglesHolder.Dispose clears it.
    /// </summary>
    public static Action UpdateActiveDifficulty;

	public void Init(DLC.Picture pic)
	{
		this.pic = pic;
		// Set only after the groups are assigned, so toggle handlers fired during setup are
		// ignored.
		UpdateTogglesState();
		isInit = true;
	}

    public void OnTogleRotationEnabled()
    {
        // Subscribes to mode broadcasts only while rotation handling is enabled.
        ModeTogglesHolder.DifficultyInfoUpdater += UpdateDifficultyInfo;
    }

    public void OnTogleRotationDisabled()
    {
        ModeTogglesHolder.DifficultyInfoUpdater -= UpdateDifficultyInfo;
    }

    public void Dispose()
    {
        ModeTogglesHolder.DifficultyInfoUpdater -= UpdateDifficultyInfo;
    }

	private void UpdateTogglesState()
	{
		// Puts both toggles in a radio group unique to the picture's file index; index 3 gives
		// group 5.
		var group = (pic.ImageFileIndex + 2);
		disableRotationToggle.group = group;
		enableRotationToggle.group = group;
	}

	private void UpdateTogglesVisibility()
	{
		if (pic != null && isInit)
		{
			// Reads the stored rotation state for the last broadcast difficulty and makes it the
			// global setting.
			var defaultState = pic.GetRotationState(_difficulty);
			if (defaultState)
			{
				disableRotationToggle.value = false;
				enableRotationToggle.value = true;
			}
			else
			{
				disableRotationToggle.value = true;
				enableRotationToggle.value = false;
			}

			PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = defaultState;
		}
	}

	public void OnDisableRotationState()
	{
		// UIToggle fires on both on and off changes, so this acts only when its own toggle is the
		// one now on.
		if (pic != null && isInit && disableRotationToggle.value)
		{
			PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = false;
            UpdateDifficulty();
        }
	}

    private void UpdateDifficultyInfo(int difficultyState)
    {
        _difficulty = difficultyState;
        UpdateTogglesVisibility();
    }

	public void OnEnableRotationState()
	{
		if (pic != null && isInit && enableRotationToggle.value)
		{
			PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = true;
            UpdateDifficulty();
        }
	}

    private void UpdateDifficulty()
    {
        if(UpdateActiveDifficulty != null)
            UpdateActiveDifficulty();
    }
}
