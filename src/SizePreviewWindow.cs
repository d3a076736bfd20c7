/*
 * Animates a draggable hint preview between a small docked state and a full window, and lets a
 * slider enlarge it. ShowPreview and HidePreview both check _dragObject.enabled, which works as
 * the open flag, so repeated calls do nothing. TextureSet runs only once and sizes the window from
 * the image's aspect ratio. Slider changes are ignored until then.
 */
using UnityEngine;

public class SizePreviewWindow : MonoBehaviour {
   
    /// <summary>
    /// The base window is 529 by 400; the docked width is 0.4 × 529 = 211.6, cast to 211 in
    /// HidePreview.
    /// </summary>
    readonly Vector2 defaultSize = new Vector2(529f, 400f);
    readonly float _smallViewSizeKoef = 0.4f;
    /// <summary>
    /// The slider adds up to 70% of the base width: at value 1, 529 + 0.7 × 529 = 899.3, so the
    /// width becomes 899.
    /// </summary>
    readonly float _percentChangeWindow = 0.7f;

    public UISlider SliderChangeSize;
    public GameObject DraggedGameObject;
    public GameObject BgGameObject;
    public GameObject SmallBgGameObject;
    public GameObject btnClose;
    public UIWidget WindowChange;
    public BackgroundHint hintImage;
    float _minWidth = 0;
    bool _isTextureSetted = false;
    public UIWidget defaultPreviewPositionMarker;
    UIDragObject _dragObject;

    #region Unity functions

    void Awake()
    {
        _dragObject = GetComponentInChildren<UIDragObject>();
        // The cast truncates the base width to a whole number before it is stored as the float
        // minimum width.
        _minWidth = (int)defaultSize.x;
        // The preview starts at the marker's world position, which is the docked spot that
        // HidePreview returns it to.
        DraggedGameObject.transform.position = defaultPreviewPositionMarker.cachedTransform.position;
    }
        
    void OnEnable()
    {
        SliderChangeSize.onChange.Add(new EventDelegate(ChangeSize));
        SliderChangeSize.onDragFinished += onDragFinished;
    }
        
    void OnDisable()
    {
        // Clear removes every onChange delegate on the slider, not only the one added in OnEnable.
        SliderChangeSize.onChange.Clear();
        SliderChangeSize.onDragFinished -= onDragFinished;
    }

    void OnDestroy()
    {
        UIEventListener.Get(_dragObject.gameObject).onClick = null;
    }
        
    #endregion

    void onDragFinished()
    {
            // Dragging the slider fully back to zero also closes the preview.
            if (SliderChangeSize.value == 0f)
                HidePreview();
    }

    public void HidePreview()
    {
            if (!_dragObject.enabled) return;

            // The width shrinks over 0.5 s after a 0.1 s delay, while the fades below use their
            // own delays so the parts disappear in stages.
            var t = TweenWidth.Begin(WindowChange, .5f, (int)(defaultSize * _smallViewSizeKoef).x);
            t.delay = .1f;
            TweenAlpha.Begin(WindowChange.gameObject, .3f, 0, .1f);
            TweenAlpha.Begin(SliderChangeSize.gameObject, .1f, 0, 0);
            TweenAlpha.Begin(BgGameObject, .2f, 0, 0);
            TweenAlpha.Begin(SmallBgGameObject, .2f, 0, .3f);
            TweenAlpha.Begin(btnClose, .2f, 0, 0.3f);

                // The final true argument makes the move target the marker's world position.
                var t2 = TweenPosition.Begin(DraggedGameObject, .5f, defaultPreviewPositionMarker.cachedTransform.position, true);
            t2.delay = .1f;

            // Turning dragging off also marks the preview as hidden for both guards.
            _dragObject.enabled = false;
    }

    public void ShowPreview()
    {
        if (_dragObject.enabled) return;

            // Resetting the slider first means the window reopens at the minimum width.
            SliderChangeSize.value = 0;

            TweenWidth.Begin(WindowChange, .5f, (int)(defaultSize.x), .2f);
            TweenAlpha.Begin(SliderChangeSize.gameObject, .2f, 1, .5f).onFinished.Add(new EventDelegate(()=> {
                SliderChangeSize.GetComponent<UIButton>().defaultColor = Color.white;
            }));
            TweenAlpha.Begin(WindowChange.gameObject, .2f, 1, .2f);
            TweenAlpha.Begin(BgGameObject, .2f, 1, .4f);
            TweenAlpha.Begin(SmallBgGameObject, .2f, 1, .4f);
            TweenAlpha.Begin(btnClose, .2f, 1, .4f).onFinished.Add(new EventDelegate(() => {
                btnClose.GetComponent<UIButtonColor>().defaultColor = Color.white;
            }));

            // The tween runs from the current world position to the world origin, since worldSpace
            // is set after Begin.
            var t2 = TweenPosition.Begin(DraggedGameObject, .5f, Vector3.zero);
            
            t2.from = DraggedGameObject.transform.position; 
            t2.worldSpace = true;

            _dragObject.enabled = true;       
    }

    public void TextureSet()
    {
        if (_isTextureSetted) return;
            WindowChange.mainTexture = hintImage.GetTexture();
            // The width follows the texture's aspect ratio at the current height, e.g. an 800×600
            // image at height 400 gives an aspect ratio of 1.333 and a width of 533.
            WindowChange.aspectRatio = (float) WindowChange.mainTexture.width / WindowChange.mainTexture.height;
            WindowChange.width = (int)(WindowChange.height * WindowChange.aspectRatio);
            // The widget's object is turned off and on again so its OnDisable and OnEnable run
            // after the texture and size change.
            WindowChange.cachedGameObject.SetActive(false);
            WindowChange.cachedGameObject.SetActive(true);
            _isTextureSetted = true;
    }

    public void ChangeSize()
    {// вызывается когда слайдер двигается
        // Slider movement before TextureSet has no effect on the width.
        if (!_isTextureSetted) return;
        float w = _minWidth + _percentChangeWindow * _minWidth * SliderChangeSize.value;
            WindowChange.width = (int)w;
    }
}
