/*
 * Scrollable picker that lists every game background as a tile. Each time the view is enabled,
 * Init finds the scroll view and grid, creates one BackgroundElement per background if the grid is
 * empty, and then highlights the current background and scrolls to it. A tile click comes back
 * through ApplyBackground, which delegates to BackgroundManager and moves the border only on
 * success. OnDisable destroys all tiles again.
 */
using System.Collections.Generic;
using System.Linq;
using DLC;
using UnityEngine;

public class BackgroundView : MonoBehaviour
{
    UIScrollView scroll;
    UIGrid grid;
    Transform scrolPosition;
    private List<BackgroundElement> listBackgrounds;
    private bool isChangeBackground = true;

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
        // Tiles are taken from the front and removed from the list before their game objects are
        // destroyed, until the list is empty.
        while (listBackgrounds.Count != 0)
        {
            var el = listBackgrounds[0];
            listBackgrounds.Remove(el);
            Destroy(el.gameObject);
        }
    }

    public void Init()
    {
        scroll = GetComponentInChildren<UIScrollView>();
        grid = GetComponentInChildren<UIGrid>();
        scrolPosition = scroll.transform;

        // Tiles are built only when the grid has no children; otherwise the existing
        // listBackgrounds is kept.
        if (grid.transform.childCount == 0)
        {
            listBackgrounds = new List<BackgroundElement>();
            foreach (var background in Content.Instance.GameBackgrounds.Values.ToList())
            {
                listBackgrounds.Add(
                    NGUITools.AddChild(grid.gameObject, 
                        PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.BACKGROUND_ELEMENT)).GetComponent<BackgroundElement>());
                // The tile just added is the last one in the list, so it is the one that receives
                // this background and the view.
                listBackgrounds.LastOrDefault().InitElement(background, this);
            }
        }
        centerSelectedElement();
    }

    public void ApplyBackground(BackgroundElement element)
    {
        if (BackgroundManager.ApplyBackground(element.background))
        {
            foreach (BackgroundElement item in listBackgrounds)
            {
                // Only the clicked tile keeps its border; all others are cleared.
                item.SetBorderActiveState(element == item);
            }
        }
        isChangeBackground = true;
    }

    public void onBtnCloseClick()
    {
        Destroy(this.gameObject);
    }

    void centerSelectedElement()
    {
        // The grid is laid out and the scroll reset first, so tile positions are current and the
        // offset below starts from the reset position.
        grid.Reposition();
        scroll.ResetPosition();
        int element_position = 0;
        foreach (BackgroundElement item in listBackgrounds)
        {
            item.SetBorderActiveState(BackgroundManager.CurrentBackground.FileName == item.background.FileName);
            if (BackgroundManager.CurrentBackground.FileName == item.background.FileName)
            {
                // The offset counts how far the tile lies past the second-to-last slot, e.g. with
                // 5 tiles, index 4 gives 4-3=1 and the scroll moves by the tile's y plus one
                // cellHeight, while index 1 gives -2 and the scroll moves by the tile's y only.
                element_position = item.transform.GetSiblingIndex() - (listBackgrounds.Count - 2);
                if (element_position >= 0)
                {
                    scrolPosition.localPosition -= new Vector3(0, item.transform.localPosition.y + grid.cellHeight * element_position);
                }
                else
                {
                    scrolPosition.localPosition -= new Vector3(0, item.transform.localPosition.y);
                }
            }
        }
        isChangeBackground = false;
    }
}
