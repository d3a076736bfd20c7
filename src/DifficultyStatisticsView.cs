/*
 * Shows per-difficulty save statistics for a picture. Init sets up each StatisticsMode child and
 * adapts the widget layout on smartphones. ShowView broadcasts the picture through the static
 * UpdateStatisticsMode delegate so each subscribed child refreshes itself, and Dispose removes
 * those subscriptions.
 */
using System;
using System.Collections.Generic;
using DLC;
using Game.UI.PagesBuilder;
using Profile.Saves;
using UnityEngine;

public class DifficultyStatisticsView : MonoBehaviour
{
     [SerializeField] private GameObject StartedAnimation;
     [SerializeField] private List<StatisticsMode> StatisticsModeList;

    /// <summary>
    /// Children subscribe to this in their Init and unsubscribe in Dispose; ShowView relies on Init
    /// having subscribed them before it invokes this.
    /// </summary>
    public static Action<Picture> UpdateStatisticsMode;

    private bool rotation;

    public void Init(bool isRotation)
    {
        rotation = isRotation;
        foreach (var statistisMode in StatisticsModeList)
        {
            statistisMode.Init(isRotation);
        }
        
        if (ScreenSizeHelper.isSmartphone())
        {
            UIWidget widget = GetComponent<UIWidget>();
            // On smartphones the height is doubled, so 300 becomes 600, and each anchor keeps its
            // relative point while its absolute offset is reset to 0.
            widget.height = (int)(widget.height * 2f);
            
            widget.leftAnchor.Set(widget.leftAnchor.relative, 0f);
            widget.rightAnchor.Set(widget.rightAnchor.relative, 0f);
            widget.topAnchor.Set(widget.topAnchor.relative, 0f);
            widget.bottomAnchor.Set(widget.bottomAnchor.relative, 0f);
        }

    }

    public void ShowView(Picture picture)
    {
        // Only bought or free pictures show statistics; otherwise both the view and the started
        // animation are hidden.
        if (picture != null && (picture.IsBought() || picture.IsFree))
        {
            // The view stays visible only when some save exists for the picture, and the started
            // animation uses the rotation flag passed to Init.
            gameObject.SetActive(SaveInfoRegistry.IsAnySaveForPictureExist(picture));
            UpdateStatisticsMode(picture);
            StartedAnimation.SetActive(SaveInfoRegistry.HasStartedGame(picture, rotation));
        }

        else
        {
            gameObject.SetActive(false);
            StartedAnimation.SetActive(false);
        }
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
    
    public void Dispose()
    {
        foreach (var statistisMode in StatisticsModeList)
        {
            statistisMode.Dispose();
        }
    }
}
