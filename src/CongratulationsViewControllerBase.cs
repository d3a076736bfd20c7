/*
 * Shared base for the congratulations screen, holding the navigation actions it uses: restarting
 * through the game manager, loading the menu scene, and popping itself off the navigation stack
 * after the base pop.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

public abstract class CongratulationsViewControllerBase : ViewControllerBase
{
    // Controller's data

    protected static bool _showNoAdsPopUp = false;
 
    public CongratulationsViewControllerBase(Type type)
        : base(type)
    {
    }

    protected void RestartGame()
    {
        Game.UI.GameManager.StartGame(true);
    }

    protected void LoadNextGame()
    {
    }

    protected void LoadMainMenu()
    {
        Assets.Scripts.Shared.SceneManager.LoadSceneAsync("menu");
    }

    protected void LoadFullScreen()
    {
        // An interstitial is requested before the menu scene starts loading asynchronously.
        Ads.AdsManager.RequestInterstital();

        LoadMainMenu();
    }

    public virtual void onItemPurchased(string itemId)
    {
        OnNoAdsPurchased(itemId);
    }
    void OnNoAdsPurchased(string itemId)
    {
    }
    private void onItemPurchaseCancel(string itemId)
    {
        OnNoAdsPurchased(itemId);
    }
 
    public virtual void OnCloseButtonClicked(GameObject go)
    {
        LoadMainMenu();
    }

    protected override void PopView()
    {
        base.PopView();
        NavigationController.PopViewController();
    }
}
