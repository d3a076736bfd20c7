/*
 * Controls a buy-coins button by swapping its sprite between the inspector-set canBuy and
 * canNotBuy names. Init caches the component's own GameObject, and Init must run before
 * DisableButton, which uses it to turn off the BoxCollider2D.
 */
using UnityEngine;

public class PreviewCoinsButtonDisabler : MonoBehaviour {

    [HideInInspector] public GameObject cachedGameObject;
    [SerializeField] private GameObject splitter;

    [SerializeField] private string canBuy;
    [SerializeField] private string canNotBuy;

    [SerializeField] private GameObject btnBuyCoins;
    [SerializeField] private UISprite btnBuyCoinsSprite;

    public void Init() {
        cachedGameObject = this.gameObject;
    }

    public void DisableButton() {

        btnBuyCoins.gameObject.SetActive(false);
        cachedGameObject.GetComponent<BoxCollider2D>().enabled = false;
    }

    public void ShowCanNotBuyButton() {

        btnBuyCoinsSprite.spriteName = canNotBuy;
    }
    public void ShowCanBuyButton() {

        btnBuyCoinsSprite.spriteName = canBuy;
    }
}
