/*
 * Holds the UITexture that shows the current background. On Awake it registers with
 * BackgroundManager, which applies the current background at once, and then it sets the static
 * Instance. Dispose releases the shown texture.
 */
using UnityEngine;

public class BackgroundGameObject : MonoBehaviour
{
    public static BackgroundGameObject Instance;
    UITexture texture;

    public bool IsBlockChange = false;

    void Awake()
    {
        texture = GetComponent<UITexture>();
        BackgroundManager.SetBackgroundObject(this);
        Instance = this;
    }

    public void Dispose()
    {
        if (texture.mainTexture == null)
        {
            return;
        }
        // A named texture is released with Resources.UnloadAsset, and an unnamed one is destroyed
        // instead.
        if (texture.mainTexture.name.Length > 0)
        {
            Resources.UnloadAsset(texture.mainTexture);
        }
        else
        {
            Destroy(texture.mainTexture);
        }
    }

    public UITexture GetTexture()
    {
        return texture;
    }
}
