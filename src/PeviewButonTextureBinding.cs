/*
 * Shows the puzzle's source texture on the preview button once the game starts, and shows a
 * blackout overlay while the button is pressed.
 */
using UnityEngine;

public class PeviewButonTextureBinding : MonoBehaviour
{
	[SerializeField] private GameObject BlackoutTexture;
	[SerializeField] private GameObject WhiteTexture;
	[SerializeField] private GameObject _spriteLoupe;
	[SerializeField] private GameObject PreviewButtonTexture;

	private UITexture _uiTexture;
	private bool tweenColorPlayed;

	private void Start()
	{
		Puzzle.OnGameStart += updateTexture;
		_uiTexture = GetComponentInChildren<UITexture>();
	}

	private void OnDestroy()
	{
		disposeTexture();
	}

	public void onBtnPressed()
	{
		// The overlay stays visible until OnBtnReleased hides it.
		BlackoutTexture.SetActive(true);
	}

	public void OnBtnReleased()
	{
		BlackoutTexture.SetActive(false);
	}

	private void disposeTexture()
	{
		Puzzle.OnGameStart -= updateTexture;
		_uiTexture.mainTexture = null;
	}

	private void updateTexture()
	{
		// Unsubscribing here means only the first game start after Start updates the texture.
		Puzzle.OnGameStart -= updateTexture;
		_uiTexture.mainTexture = TextureWizard.originalTexture;
		WhiteTexture.SetActive(true);
		PreviewButtonTexture.SetActive(true);
	}
}
