/*
 * Turns off power-up mode through Puzzle whenever either board background is clicked. It
 * subscribes in Awake and OnEnable and unsubscribes in OnDisable.
 */
using PuzzleGame.Game.Piece;
using UnityEngine;

namespace UI.Assemble_Scene.GameControls
{
	public class ClickOnBoardHelper : MonoBehaviour
	{
		[SerializeField]
		private GameObject bigBg;
		[SerializeField]
		private GameObject smallBg;
		
		private void Awake()
		{
			UIEventListener.Get(bigBg).onClick += OffPowerUp;
			UIEventListener.Get(smallBg).onClick += OffPowerUp;
		}
		
		private void OnEnable()
		{
			UIEventListener.Get(bigBg).onClick -= OffPowerUp;
			UIEventListener.Get(bigBg).onClick += OffPowerUp;
			UIEventListener.Get(smallBg).onClick -= OffPowerUp;
			UIEventListener.Get(smallBg).onClick += OffPowerUp;
		}
		
		private void OffPowerUp(GameObject gameObject)
		{
			Puzzle.Instance.OffPowerUpClick();
		}

		private void OnDisable()
		{
			UIEventListener.Get(bigBg).onClick -= OffPowerUp;
			UIEventListener.Get(smallBg).onClick -= OffPowerUp;
		}
	}
}
