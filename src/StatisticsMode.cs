/*
 * Fills one difficulty row of the statistics view from the saved game for a picture. Init stores
 * the rotation flag, subscribes UpdateMode to DifficultyStatisticsView.UpdateStatisticsMode and
 * shows the piece count for the mode. Each broadcast then looks up the save for that picture,
 * rotation and mode, and updates the progress, completion and timer widgets. Dispose removes the
 * subscription.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Statistics;
using DLC;
using Game.UI.PagesBuilder;
using Profile.Saves;
using UnityEngine;

public class StatisticsMode : MonoBehaviour
{
    [SerializeField] private UILabel PuzzleDifficultyLabel;

    [SerializeField] private GameObject RotationIcon;
    [SerializeField] private GameObject WithoutRotationIcon;
    [SerializeField] private UILabel ProgressLabel;
    
    [SerializeField] private UILabel TimerLabel;

    [SerializeField] private UISprite GameFinishedSprite;
    
    [SerializeField] private UIWidget TimerWidget;

    private int puzzlesDifficultyCount;

    /// <summary>
    /// Difficulty index set from outside. It selects both the field size and the save that is
    /// looked up.
    /// </summary>
    public int mode;
    private bool isRotation;

    public void Init(bool isRotation)
    {
        this.isRotation = isRotation;
        DifficultyStatisticsView.UpdateStatisticsMode += UpdateMode;
        
        GameFieldSize gameFieldSize = GameState.GetGameFieldSize(mode);
        // The piece count is the grid area, so a 6 by 4 field gives 24. It is also passed to the
        // time lookup.
        puzzlesDifficultyCount = gameFieldSize.Xcount * gameFieldSize.Ycount;
        PuzzleDifficultyLabel.text = puzzlesDifficultyCount.ToString();
    }

    public void Dispose()
    {
        DifficultyStatisticsView.UpdateStatisticsMode -= UpdateMode;
    }


    private void UpdateMode(Picture picture)
    {
        if (picture == null)
        {
            // A null picture falls back to the last picture the player used.
            picture = Content.GetPictureByAliasAndIndex(GameState.LastPictureSetAlias, GameState.LastUsedPictureIndex);
        } 
        SaveInfo saveInfo = SaveInfoRegistry.FindSaveInfo(picture, isRotation, mode);
        bool saveInfoIsNull = saveInfo == null;
        
        // An existing save always shows at least 1%: progress 0.003 is raised to 0.01 and printed
        // as 1%. With no save the label reads 0%.
        float progress = saveInfoIsNull ? 0f : Mathf.Max(saveInfo.Progress, 0.01f);
        
        ProgressLabel.text = Mathf.RoundToInt(progress * 100) + "%";
        // The progress label and the finished sprite exclude each other, so a completed save shows
        // only the sprite.
        ProgressLabel.gameObject.SetActive(saveInfoIsNull ? true : !saveInfo.Completed);
        
        GameFinishedSprite.gameObject.SetActive((saveInfoIsNull ? false : saveInfo.Completed));
        
        TimerWidget.gameObject.SetActive(!saveInfoIsNull);

        if (!saveInfoIsNull)
        {
            // The time lookup uses the save's own Rotation value, not this row's flag.
            string time = Statistics.GetTimeForPictureFormatted(picture.PictureSetAlias, picture.IndexInPictureSet, puzzlesDifficultyCount, saveInfo.Rotation);
            TimerLabel.text = time;    
        }

        RotationIcon.SetActive(isRotation);
        WithoutRotationIcon.SetActive(!isRotation);
    }
}
