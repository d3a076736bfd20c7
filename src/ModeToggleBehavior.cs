/*
 * Runs one difficulty-mode toggle: it shows the piece count for its mode and a progress bar of the
 * saved game for that mode. The bar is based on the last used picture and the current rotation
 * setting. When the toggle turns on, it makes its mode the current game mode and asks its holder
 * to broadcast the change. Its progress bar is also read by the holder as that mode's progress.
 */
using Assets.Scripts.Shared.Engine.UI.ColorControls;
using DLC;
using SavedGames.Utils;
using UnityEngine;

public class ModeToggleBehavior : MonoBehaviour
{
	private static float _fullColor = 255;

	public int mode;
	[SerializeField]
	private ModeTogglesHolder togglesHolder;
	[SerializeField]
	private UIToggle toggle;
	[SerializeField]
	private UILabel label;
	public UIProgressBar ProgressGame;

	[SerializeField]
	private UISprite _spriteCompleteMode;

	public int Difficulty
	{
		get { return GameState._GetNumbersPiecesCount(mode); }
	}

	public UIToggle Toggle
	{
		get { return toggle; }
		set { toggle = value; }
	}

	public void Init()
	{
		SetProgress();
		// ReportMode runs on every change of the toggle, on and off.
		toggle.onChange.Add(new EventDelegate(ReportMode));

		UpdateLabels();
	}

    public void UpdateLabels()
    {
        label.text = Difficulty.ToString();
    }

	public void ReportMode()
	{
		if (toggle.value)
		{
			label.color = ColorManager.GetColor(ColorManager.KEY_COLOR.Active_Good);
			GameState.Mode = mode;
			// Tells the holder to announce the new mode to the difficulty listeners.
			togglesHolder.UpdateDifficultyForToggles();
		}
		else
		{
			label.color = Color.white;
		}
	}

	public void SetProgress()
	{
		Picture pic = GameState.LastUsedPicture;
		
		if (pic == null) 
		{
			// With no last used picture, it falls back to the picture at the last set alias and
			// index. If none exists, the bar is left unchanged.
			pic = Content.GetPictureByAliasAndIndex(GameState.LastPictureSetAlias, GameState.LastUsedPictureIndex);
			
			if (pic == null)
				return;
		}

		// Saves are looked up per picture, mode and rotation setting.
		setProgress(SavedGamesLoader.Find(pic, mode, PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled));
	}

	private void setProgress(SaveGameInfo save)
	{
		float progress = 0;

		if (save != null)
			progress = Mathf.Max(save.progress, 0.05f);

		updateProgressSprite(progress);
	}

	void updateProgressSprite(float percentCompleted = 0f)
	{
		ProgressGame.value = percentCompleted;

		// A full bar counts as assembled: the completion sprite replaces the bar.
		bool isAssembled = Mathf.Approximately(ProgressGame.value, 1f);

		_spriteCompleteMode.enabled = isAssembled;
		// The bar shows only for a game in progress, neither empty nor complete.
		ProgressGame.gameObject.SetActive(!isAssembled && percentCompleted != 0);
	}
}
