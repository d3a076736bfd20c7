/*
 * Acts as one tile in the background picker. Awake caches the transform, texture and button, and
 * routes the button's click to the owning view's ApplyBackground. InitElement must run before any
 * click, since it sets the background and view, and it starts loading the cover image through
 * LocalTextureLoader. The loader reports back through LocalTextureLoaded from IHaveTexture, which
 * clears the cover-update flag and hides the loading label.
 */
using DLC;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundElement : MonoBehaviour, IHaveTexture
{
    [SerializeField] private GameObject border;
    [SerializeField] private GameObject labelLoading;
    public Background background;
    [HideInInspector]
    public Transform cachedTransform;

    public string Name
    {
        get { return background.Name; }
    }

    private UITexture texture;
    private BackgroundView view;

    UIButtonColor button;

    void Awake()
    {
        cachedTransform = transform;
        texture = cachedTransform.GetComponent<UITexture>();
        button = GetComponent<UIButtonColor>();
        UIEventListener.Get(button.gameObject).onClick = ApplyBackground;
    }

    public void InitElement(Background background, BackgroundView view)
    {
        this.background = background;
        this.view = view;
        // The local cover is used only if it exists and is not flagged for update; otherwise the
        // external path is requested.
        if (background.isCoverAvailable && !background.UpdateCover)
        {
            RequestTexture(background.LocalCoverPath, texture);
        }
        else
        {
            RequestTexture(background.ExternalCoverPath, texture);
        }
    }

    public void ApplyBackground(GameObject sender)
    {
        this.view.ApplyBackground(this);
    }

    public void SetBorderActiveState(bool isEnabled)
    {
        border.SetActive(isEnabled);
    }

    private void RequestTexture(string path, UITexture texture)
    {
        LocalTextureLoader.RequestTexture(this, path, texture);
    }

    void OnDestroy()
    {
        // The click handler is cleared here so the button does not keep calling into a destroyed
        // tile.
        UIEventListener.Get(button.gameObject).onClick = null;
    }

    #region Textures
    public void LocalTextureLoaded(List<UITexture> victims)
    {
        // Unity's overloaded equality makes `this != null` false once the tile is destroyed, so a
        // late load callback does not touch a destroyed object, yet _textureLoaded is still set.
        if (this != null && labelLoading != null)
        {
            background.UpdateCover = false;
            labelLoading.SetActive(false);
        }
        _textureLoaded = true;
    }

    private bool _textureLoaded = false;
    public bool IsTextureLoaded
    {
        get { return _textureLoaded; }
    }

    public bool IsVisible
    {
        get { return true; }
    }
    #endregion
}
