using DLC;

namespace PictureOfTheDayGame
{
	// The picture-of-the-day game: the pieces won in the mini game are the pieces of today's picture that can be assembled.
	public class PictureOfTheDayGameManager : Singleton<PictureOfTheDayGameManager>
	{
		private const string CountPiecesKey = "PictureOfTheDayGameCountPieces";

		public bool GameIsAvaliable { get; private set; }

		public int CountPieces
		{
			get { return SettingsManager.GetInt(CountPiecesKey, 0); }
		}

		public void UpdateAvaliable(PictureSet pictureSet)
		{
			GameIsAvaliable = pictureSet != null && pictureSet == Content.ImageOfTheDayPictureSet &&
				PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PLANT_GROWING_GAME) != null;
		}

		public void PuzzleStart()
		{
			PictureSet pictureSet = Content.GetActivePictureSet();
			if (GameIsAvaliable && pictureSet != null && pictureSet == Content.ImageOfTheDayPictureSet)
			{
				GameState.PiecesLimit = CountPieces;
			}
		}

		public void ExitFromPuzzle()
		{
			GameState.ResetPieciesLimit();
		}
	}
}
