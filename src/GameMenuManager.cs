/*
 * GameMenuManager records at construction whether the game scene is active and serves the settings
 * view. RestartGame flags a new game, resets the save for the current rotation setting and reloads
 * the game scene. A share requested through ShareImage runs only from OnCloseView, and only when
 * the game scene was active.
 */
using UnityEngine;
using Game.UI;
using Assets.Scripts.Shared;
using PuzzleGame.Game.Piece;

public class GameMenuManager 
{
	private bool _imageShared;
	private bool _gameActive;

	public GameMenuManager()
	{
		_gameActive = SceneManager.ActiveSceneIsGame;
	}

	public bool GameActive
	{
		get
		{
			return _gameActive;
		}
	}

	public bool ShareImage
	{
		set
		{
			_imageShared = value;
		}
	}

	public void RestartGame()
	{
		GameState.isStartedNewGame = true;
        SaveGameManager.Reset(PieceRotation.IsRotationEnabled);
		SceneManager.LoadSceneAsync("game");
	}

	public void OnCloseView()
	{
		if (_gameActive == false) return;
		
		ShareImageFromUnity();
	}

	private void ShareImageFromUnity()
	{
		if (_imageShared == false) return;

		AssemblePageUIManager.instance.OnShareImage(false);
		if (GameState.IsBigFieldEnabled)
			Puzzle.Instance.GameCameraController.ResetCamera();
		NativeShare.OnShareImageButtonClickAction();
	}
}
