/*
 * Toggles the puzzle preview window between open and closed. The close button and
 * ChangeStatePreview flip _activeMenu, either showing the SizePreviewWindow and setting its
 * texture, or hiding it. On the first Puzzle.OnGameStart the texture is set once and the handler
 * unsubscribes itself. ClosePreview acts only when the preview is open.
 */
using UnityEngine;

public class ShowPreview : MonoBehaviour
{
    private bool _activeMenu;

    public SizePreviewWindow SizePrevWin;
    public GameObject btnClose;
#pragma warning disable 649
    [HideInInspector]
    public UIToggle toggler;//set by hand
#pragma warning restore 649
    // Use this for initialization
    void Start()
    {
        Puzzle.OnGameStart += setTexture;
        UIEventListener.Get(btnClose).onClick = onCloseClick;
    }

    private void OnDestroy()
    {
        Puzzle.OnGameStart -= setTexture;
        UIEventListener.Get(btnClose).onClick = null;
    }

    void onCloseClick(GameObject sender)
    {
        ChangeStatePreview();
    }

    void setTexture()
    {
        // The handler unsubscribes itself, so it runs only for the first game start after Start.
        Puzzle.OnGameStart -= setTexture;
        SizePrevWin.TextureSet();
    }

    void _show()
    {
        SizePrevWin.ShowPreview();
    }

    void _close()
    {
        if (toggler != null)
        toggler.value = !_activeMenu;

        SizePrevWin.HidePreview();
    }

    public void ChangeStatePreview()
    {
        if (_activeMenu)
            _close();
        else
        {
            _show();
            SizePrevWin.TextureSet();
        }

        // The flag flips after the show or hide call, so the branch above reads the state from
        // before the click.
        _activeMenu = !_activeMenu;
    }

    public void ClosePreview()
    {
        if (_activeMenu)
            ChangeStatePreview();
    }
}
