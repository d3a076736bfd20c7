/*
 * Toggles between a vote button and a thanks label based on the saved isVote setting. The button
 * shows until it is clicked, which saves the flag so later loads show the thanks label.
 */
using UnityEngine;
using Assets.Scripts.Shared;
public class VoteView : MonoBehaviour
{
    #region Fields
    public GameObject VoteButton;

    public GameObject ThanksLabel;
    #endregion

    #region Methods
    void Awake()
    {
        if (SettingsManager.GetBoolean(SettingsManager.isVote))
        {
            UpdateContent(false);
        }
        else
        {
            UpdateContent(true);
        }
    }

    void OnClick()
    {
        SettingsManager.SetBoolean(SettingsManager.isVote, true);
        UpdateContent(false);
    }

    private void UpdateContent(bool value)
    {
          // The button and the label are always in opposite states.
          VoteButton.SetActive(value);
          ThanksLabel.SetActive(!value);
    }
    #endregion
}
