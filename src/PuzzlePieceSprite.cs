/*
 * Draws one puzzle piece as an NGUI sprite cut from a shared atlas, plus a darkened clone as its
 * drop shadow. The constructor registers the piece's rectangle in both the normal and the flash
 * atlas. It anchors the sprite to its parent with overlap on inner edges and clones it for the
 * shadow. It then sets up a flash tween that swaps to the flash atlas and back. Shadow offsets
 * depend on piece width and rotation, read through delegates that InitDelegates must set before
 * any shadow update.
 */
using PuzzleGame.Game.Piece;
using System;
using UnityEngine;

// Both the sprite and its shadow
public class PuzzlePieceSprite : RectangleObject
{
    private const float _defaultTweenFlashDuration = 0.8f;
    private const float _powerUpTweenFlashDuration = 1.0f;

    private UIAtlas _atlas,
                    _atlasChange;

    public TweenFlashingPuzzles TweenFlashingPuzzles;

    UISprite _sprite,
             _shadow;

    public bool IsTweenReverseFinished;
    private float shadowDisplacement = 2f;

    public PuzzlePieceSprite(int id, Transform parent, Puzzle puzzle) : base(id, parent)
    {
        // The base widget is replaced by a UISprite, and _widget points at it so the inherited
        // helpers act on the sprite.
        UnityEngine.Object.Destroy(_widget);
        _widget = _sprite = getGo().AddComponent<UISprite>();
        _widget.QuickDepthIndex = _id;
        int segmentIndex = TextureWizard.GetSegmentIndex(_id);
        _atlas = puzzle.GetAtlas(segmentIndex);
        _atlasChange = puzzle.GetAtlasForFlash(segmentIndex);
        // Texturing, which also creates the shadow clone, runs before the tween is added, so the
        // shadow carries no flash tween of its own.
        textureMe(TextureWizard.mappedTextures[segmentIndex], puzzle.Overlap);

        TweenFlashingPuzzles = getGo().AddComponent<TweenFlashingPuzzles>();
        TweenFlashingPuzzles.enabled = false;
        TweenFlashingPuzzles.duration = _defaultTweenFlashDuration;
        TweenFlashingPuzzles.from = -1;
        TweenFlashingPuzzles.to = 1;
        TweenFlashingPuzzles.tweenFactor = 0;
        _createCurveTweens();
        // When a one-shot flash ends, the normal atlas is restored.
        TweenFlashingPuzzles.AddOnFinished(new EventDelegate(_returnAtlas));
    }

    public bool ShadowEnabled
    {
        get
        {
            return _shadow.enabled;
        }
        set
        {
            _shadow.enabled = value;
        }
    }

    public int Depth
    {
        set
        {
            _sprite.quickDepth = value;
            // One below the sprite, so the shadow is drawn under it.
            _shadow.quickDepth = value - 1;
            if (_sprite.panel != null) _sprite.panel.UpdateWidgetDrawcall(_sprite);
            if (_shadow.panel != null) _shadow.panel.UpdateWidgetDrawcall(_shadow);
        }
    }

    public void MarkSpriteAsParentChanged()
    {
        NGUITools.MarkParentAsChanged(_sprite);
        NGUITools.MarkParentAsChanged(_shadow);
    }

    public void AddPieceWidgetsToPanel(UIPanel p)
    {
        p.AddWidgetWithoutSorting(_sprite);
        p.AddWidgetWithoutSorting(_shadow);
    }

    public void RemovePieceWidgetsFromPanel(UIPanel p)
    {
        p.RemoveWidget(_sprite);
        p.RemoveWidget(_shadow);
    }

    private System.Func<int> GetPieceWidth;
    private System.Func<RotationDirection> GetPieceRotation;

    public void InitDelegates(System.Func<int> getWidth, System.Func<RotationDirection> getRotation)
    {
        GetPieceWidth = getWidth;
        GetPieceRotation = getRotation;
    }

    public override string getNamePrefix()
    {
        return "sprite_";
    }

    void textureMe(Texture2D tex, float extra)
    {
        int x = PuzzleGrid.indexToX(_id),
            y = PuzzleGrid.indexToY(_id),
            size_X = PuzzleGrid.X,
            size_Y = PuzzleGrid.Y;

        // Overlap is added only on sides facing a neighbour: for x = 0 with extra 0.2, left is 0
        // and right 0.2, so the horizontal anchors run from 0 to 1.2 of the parent's width.
        float left_extra =  x == 0 ? 0 : extra,
              right_extra = x == size_X - 1 ? 0 : extra,
              bottom_extra = y == 0 ? 0 : extra,
              top_extra = y == size_Y - 1 ? 0 : extra;

        float width = 1f + left_extra + right_extra,
              height = 1f + top_extra + bottom_extra;

        Vector2 anchorMin = new Vector2(-left_extra, -bottom_extra),
                anchorMax = new Vector2(1f + right_extra, 1f + top_extra);

        CreateSpriteInAtlas(TextureWizard.helper.GetSpriteRect(_id), ref anchorMin, ref anchorMax);
    }

    public void Dispose()
    {
        if (TweenFlashingPuzzles != null && TweenFlashingPuzzles.onFinished != null) TweenFlashingPuzzles.onFinished.Clear();
        GetPieceRotation = null;
        GetPieceWidth = null;

        UnityEngine.Object.Destroy(_sprite);
        UnityEngine.Object.Destroy(_shadow);

        _sprite = null;
        _shadow = null;
        _atlas = null;
        _atlasChange = null;
    }

    #region Create sprite and shadow

    void CreateSpriteInAtlas(Rect spriteRect, ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        UISpriteData spriteData = new UISpriteData();

        spriteData.name = "piece" + _id;
        spriteData.SetRect((int)spriteRect.x, (int)spriteRect.y, (int)spriteRect.width, (int)spriteRect.height);
        // Registered in both atlases under the same name so the sprite still resolves after
        // DoFlash swaps atlases; calling this again for the same id adds a second entry.
        _atlas.spriteList.Add(spriteData);
        _atlasChange.spriteList.Add(spriteData);

        InitSprite(ref anchorMin, ref anchorMax);
    }

    void InitSprite(ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        _sprite.atlas = _atlas;
        _sprite.spriteName = "piece" + _id;
        _sprite.depth = 5;
        _sprite.QuickDepthIndex = _id;
        _sprite.MarkAsChanged();
        // The anchors set next override this pixel-perfect size.
        _sprite.MakePixelPerfect();

        InitSpriteAnchors(_sprite.cachedTransform.parent, _sprite, ref anchorMin, ref anchorMax);

        CreateShadow(ref anchorMin, ref anchorMax);
    }

    void InitSpriteAnchors(Transform parent, UISprite sprite, ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        sprite.ResetAnchors();
        sprite.leftAnchor.target = parent;
        sprite.rightAnchor.target = parent;
        sprite.bottomAnchor.target = parent;
        sprite.topAnchor.target = parent;
        // Only relative values are set and the pixel offsets are zero; the shadow later keeps
        // these relative parts and replaces the offsets.
        sprite.leftAnchor.Set(anchorMin.x, 0);
        sprite.rightAnchor.Set(anchorMax.x, 0);
        sprite.bottomAnchor.Set(anchorMin.y, 0);
        sprite.topAnchor.Set(anchorMax.y, 0);
        sprite.ResetAnchors();
        sprite.UpdateAnchors();
        sprite.cachedGameObject.isStatic = true;
        // From here on anchors are applied only at start, so a change in the parent's size needs
        // UpdateSpriteAnchors.
        sprite.updateAnchors = UIRect.AnchorUpdate.OnStart;
    }

    void CreateShadow(ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        // Cloning copies the sprite with its atlas, name and anchors. Object.Destroy is deferred,
        // so the clone can still hold the base UIWidget, which is removed before the UISprite is
        // taken.
        Transform tr = UnityEngine.Object.Instantiate(getGo(), Vector3.zero, Quaternion.identity).transform;
        tr.SetParent(getTransform(), false);
        UnityEngine.Object.Destroy(tr.GetComponent<UIWidget>());
        _shadow = tr.GetComponent<UISprite>();
        // Drawn one depth below the sprite, black at about half opacity.
        _shadow.depth--;
        _shadow.QuickDepthIndex = _id;
        _shadow.color = new Color32(0, 0, 0, 128);
    }

    #endregion

    #region Shadow rotation

    public void RotatePiece()
    {
        UpdateShadow();
    }

    public void UpdateSpriteAnchors()
    {
        _sprite.UpdateAnchors();
        UpdateShadow();
    }

    public void UpdateShadow()
    {
        // Keeps each anchor's relative part and sets only its pixel offset, so the shadow follows
        // the sprite, shifted by the rotation's sign pattern.
        Vector4 displacement = GetDisplacmentByRotation(GetShadowSize());
        _shadow.leftAnchor.Set(_shadow.leftAnchor.relative, displacement.x);
        _shadow.rightAnchor.Set(_shadow.rightAnchor.relative, displacement.y);
        _shadow.bottomAnchor.Set(_shadow.bottomAnchor.relative, displacement.z);
        _shadow.topAnchor.Set(_shadow.topAnchor.relative, displacement.w);

        _shadow.UpdateAnchors();
    }
    #endregion


    void _createCurveTweens()
    {
        int framesCount = 3;
        Keyframe[] keys = new Keyframe[framesCount];
        // The curve rises from 0 to 0.2 at time 0.4 and falls back to 0 at 0.8.
        keys[0].time = 0;
        keys[0].value = 0;
        keys[1].time = 0.4f;
        keys[1].value = 0.2f;
        keys[2].time = _defaultTweenFlashDuration;
        keys[2].value = 0;
        TweenFlashingPuzzles.animationCurve.keys = keys;
    }

    public void DoFlash(bool powerUpUsed = false)
    {
        // A flash that is already running is not restarted.
        if (TweenFlashingPuzzles.isActiveAndEnabled)
            return;
        _sprite.atlas = _atlasChange;
        // Draw calls are rebuilt immediately so the atlas swap shows at once.
        NGUITools.ImmediatelyCreateDrawCalls(_sprite.cachedGameObject);
        TweenFlashingPuzzles.Reset();
        TweenFlashingPuzzles.delay = 0.1f;
        TweenFlashingPuzzles.duration = powerUpUsed ? _powerUpTweenFlashDuration : _defaultTweenFlashDuration;
        // Power-up flashes loop and never finish, so only StopFlash returns the normal atlas;
        // plain flashes play once and restore it through the onFinished callback.
        TweenFlashingPuzzles.style = powerUpUsed ? UITweener.Style.Loop : UITweener.Style.Once;
        TweenFlashingPuzzles.tweenFactor = 0;
        TweenFlashingPuzzles.PlayForward();
    }

    public void StopFlash()
    {
        if (!TweenFlashingPuzzles.isActiveAndEnabled)
            return;
        TweenFlashingPuzzles.enabled = false;
        // Disabling the tween does not raise onFinished, so the atlas is restored here.
        _returnAtlas();
    }

    private void _returnAtlas()
    {
        _sprite.atlas = _atlas;
        NGUITools.ImmediatelyCreateDrawCalls(_sprite.cachedGameObject);
    }

    private Vector4 GetDisplacmentByRotation(int displacementValue)
    {
        return displacementValue * GetPieceRotation.Invoke().GetDirectionVector();
    }

    private int GetShadowSize()
    {
        // Scales the 2-pixel base offset by the width relative to the scroller preset, then
        // truncates; a width equal to the preset gives 2.
        return (int)((GetPieceWidth.Invoke() / PuzzleElement.presetPieceSizeWhenOnScroller) * shadowDisplacement);
    }

    public void DisableWidgetLayerWarning()
    {
        _sprite.IsCheckLayerWarningEnabled = false;
        _shadow.IsCheckLayerWarningEnabled = false;
    }
}
