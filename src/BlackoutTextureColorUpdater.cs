/*
 * Keeps the blackout sprite's colour in step with the button's default colour while the button is
 * enabled.
 */
using UnityEngine;


public class BlackoutTextureColorUpdater : MonoBehaviour
{
    [SerializeField]
    private UIButtonColor button;

    [SerializeField]
    private UISprite BlackoutTexture;

    private void OnEnable()
    {
        UpdateBlackoutTextureNormalColor();
    }

    public void DisableButton()
    {
        // Resets to Normal instantly before disabling, so the button does not keep a hover or
        // pressed colour.
        button.SetState(UIButtonColor.State.Normal, true);
        button.enabled = false;
    }

    public void EnableButton()
    {
        button.enabled = true;
        UpdateBlackoutTextureNormalColor();
    }

    private void UpdateBlackoutTextureNormalColor()
    {
        if (button.enabled)
        {
            BlackoutTexture.color = button.defaultColor;
        }
    }

}
