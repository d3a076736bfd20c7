/*
 * Switches a child UISprite between two sprite names set in the inspector, to show whether a
 * package can be bought, and shows or hides the button.
 */
using UnityEngine;

public class BuyPackageButton : MonoBehaviour
{
    [HideInInspector]
    public GameObject cachedGameObject;

    [SerializeField]
    private string spriteCanBuy;

    [SerializeField]
    private string spriteCanNotBuy;

    private UISprite spriteButtonBuy;

    #region Init Methods

    /// <summary>
    /// Must run before UpdateButtonSprite or SetActive, because both use the sprite and GameObject
    /// cached here.
    /// </summary>
    public void Init()
    {
        cachedGameObject = gameObject;
        spriteButtonBuy = GetComponentInChildren<UISprite>();
    }

    #endregion

    public void UpdateButtonSprite(bool isCanBuy)
    {
        if (isCanBuy)
        {
            spriteButtonBuy.spriteName = spriteCanBuy;
        }
        else
        {
            spriteButtonBuy.spriteName = spriteCanNotBuy;
        }
    }
    public void SetActive(bool isActive)
    {
        cachedGameObject.SetActive(isActive);
    }

}
