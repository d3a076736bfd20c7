/*
 * Represents one puzzle piece as it moves between the scroller, the field, the filter and a drag
 * overlay, and keeps its grid coordinates, group, neighbors and lock state. The constructor
 * attaches tweens, a Draggable, a PieceRotation and an EasedSnap, and registers a one-piece group;
 * PuzzleGrid.init must have run already. A drag goes pickUpAt, moveTo, then releaseAt or
 * releaseAfterRotation. The release finds the cell with PuzzleGrid.ClosestPoint, snaps this piece,
 * places other group members relative to it and lets the group catch neighbors. snapToTarget then
 * locks a correctly placed group and saves.
 */
using UnityEngine;
using System;
using System.Linq;

public class PuzzlePiece : PuzzleElement
{
    /// <summary>
    /// Minimum group size for sticking pieces in place; see IsLocked.
    /// </summary>
    private const int LOCK_PIECE_GROUP_COUNT = 6;
    
    public PuzzleGame.Game.Piece.PieceRotation pieceRotation;
    public Draggable draggable;
    public PuzzleStack puzzleStack;
    public bool onField;
    public bool isFiltered;
    public bool isMouseDown;
    public bool isTweenToSnapPosition;
    /// <summary>
    /// Filled from the constructor's containerNotLocked argument; ContainerLocked reads and writes
    /// this same flag.
    /// </summary>
    private bool containerChangeAvailable = true;
    /// <summary>
    /// Relative neighbor offsets from PuzzleGrid.getNeighborsMap; _neighbors below holds absolute
    /// ids and shrinks as neighbors are removed.
    /// </summary>
    public int[] neighborsMap = new int[0];

    private PiecesGroup _group;
    private TweenAlpha _tweenAlpha;
    private TweenColor _twenColor;
    private TweenPosition _tweenPosition;
    private int[] _neighbors = new int[0];
    private bool _picked = false;
    public bool locked = false;
    public bool moved = false;
    /// <summary>
    /// Grid coordinates (column, row), not world units; set to safePosition while the piece is off
    /// the field.
    /// </summary>
    private Vector2 coordinates;
    /// <summary>
    /// Cell the running position tween ends at, applied by snapToTargetTweenCallback.
    /// </summary>
    private Vector2 snapTarget = Vector2.zero;
    private Vector3[] tempCorners = new Vector3[4];
    private PuzzlePieceSprite _sprite;

    private EasedSnap _easedSnap;

    #region Public properties

    public bool ContainerLocked
    {
        get { return containerChangeAvailable; }
        set { containerChangeAvailable = value; }
    }

    public int[] Neighbors
    {
        get { return _neighbors; }
    }

    public int NeighborsLeft
    {
        get { return _neighbors.Length; }
    }

    public bool PowerUpMightBeUsed
    {
        get { return false; }
    }

    public Vector2 GridPosition
    {
        get { return coordinates; }
    }

    #endregion

    #region Public methods

    public EasedSnap getEasedSnap()
    {
        return _easedSnap;
    }

    /// <summary>
    /// Each piece owns three depth steps, with its sprite one below the widget: value 0 gives
    /// widget 3 and sprite 2, value 1 gives 6 and 5. The getter returns the stored widget depth,
    /// not the value that was set.
    /// </summary>
    public int Depth
    {
        get { return _widget.depth; }
        set
        {
            _widget.depth = (value + 1) * 3;
            _sprite.Depth = (value + 1) * 3 - 1;
        }
    }

    /// <summary>
    /// Like Depth, but sets quickDepth and asks the widget's panel, when there is one, to refresh
    /// its draw call for this widget.
    /// </summary>
    public int QuickDepth
    {
        get { return _widget.depth; }
        set
        {
            _widget.quickDepth = (value + 1) * 3;
			if (_widget.panel != null)
			{
				_widget.panel.UpdateWidgetDrawcall(_widget);
			}

            _sprite.Depth = (value + 1) * 3 - 1;
        }
    }
    
	/// <summary>
	/// The sprite's widgets must join and leave the same panel as the piece widget, so both calls
	/// go together.
	/// </summary>
	public void AddPieceToPanel(UIPanel p)
	{
		p.AddWidgetWithoutSorting(_widget);
		_sprite.AddPieceWidgetsToPanel(p);
	}

	public void RemovePieceFromPanel(UIPanel p)
	{
		p.RemoveWidget(_widget);
		_sprite.RemovePieceWidgetsFromPanel(p);
	}

    #endregion

    #region Public constructors

    /// <summary>
    /// IsBorderPiece covers the first row, last row, first column and last column. With X = 4 and
    /// 12 pieces, id 5 is inner, 7 is border because (7 + 1) % 4 == 0, and 8 is border because 8
    /// &gt;= 12 - 4.
    /// </summary>
    public PuzzlePiece(Puzzle puzzle, int id, Transform container, bool containerNotLocked = true) : base(id, puzzle, container)
    {
        IsBorderPiece = id < PuzzleGrid.X || id >= puzzle.Size - PuzzleGrid.X || id % PuzzleGrid.X == 0 ||
                        (id + 1)%PuzzleGrid.X == 0;
        // Subscribes to the shared static action; Dispose must unsubscribe, or the action keeps
        // reaching this piece.
        DoFlashForPieceOnField += FlashForPieceOnField;

        containerChangeAvailable = containerNotLocked;
        _tweenPosition = getGo().AddComponent<TweenPosition>();
        _tweenPosition.enabled = false;
        _tweenPosition.tweenFactor = 0f;
        _tweenPosition.worldSpace = true;
        _tweenPosition.ignoreTimeScale = true;

        _tweenAlpha = getGo().AddComponent<TweenAlpha>();
        _tweenAlpha.enabled = false;
        _tweenAlpha.duration = 0.4f;
        _tweenAlpha.from = 0;
        _tweenAlpha.to = 1;
        _tweenAlpha.tweenFactor = 0f;
        // When the fade-in finishes, the shadow is turned on.
        _tweenAlpha.AddOnFinished(new EventDelegate(OnShadow));
        CurveTweenAlpa();
        isMouseDown = false;

        setFitModeToScroller();
        puzzleStack = puzzle.puzzleStack;

        _sprite = new PuzzlePieceSprite(id, getTransform(), puzzle);
        // The delegates let the sprite read the current widget width and rotation on demand rather
        // than copying them now.
        _sprite.InitDelegates(() => _widget.width, () => pieceRotation.CurrentRotation);

        _twenColor = _sprite.getGo().AddComponent<TweenColor>();
        _twenColor.enabled = false;
        _twenColor.duration = 0.05f;
        _twenColor.from = Color.white;
        _twenColor.to = new Color(1,1,1,0.4f);
        _twenColor.tweenFactor = 0f;

        // Every piece starts in its own group, stored in the puzzle stack under the piece id.
        this._group = new PiecesGroup(id, puzzle, this);
        
        puzzleStack.addGroup(id, this._group);
        draggable = getGo().AddComponent<Draggable>();
        draggable.Init(this);
        // PieceRotation.Init takes the sprite and group, so both must exist before this point.
        pieceRotation = getGo().AddComponent<PuzzleGame.Game.Piece.PieceRotation>();
        pieceRotation.Init(this, _sprite, _group);
        _easedSnap = getGo().AddComponent<EasedSnap>();
        _easedSnap.piece = this;
        setNeighbors();
        // putToScroller uses draggable and _sprite, so it can only run after they are created.
        if (GameState.isStartedNewGame)
        {
            putToScroller(true);
        }
        // Lines pieces up in the scroller in id order, one cell width apart; with cellWidth 100,
        // id 3 sits at local x 300.
        getTransform().localPosition = new Vector2(id * puzzle.scrollerGrid.cellWidth, getTransform().localPosition.y);
        disableWidgetLayerWarning();
    }

    #endregion


    /// <summary>
    /// True only when the group has at least LOCK_PIECE_GROUP_COUNT members, this piece sits in its
    /// own cell at the right rotation, and puzzle sticking is on.
    /// </summary>
    private bool IsLocked
    {
        get
        {
            //Checking the pieces count in group.
            bool isTheBestPieceMustBeLocked = IsCanLock();
            bool result = _group.getMemberPieces().Length >= LOCK_PIECE_GROUP_COUNT
                          && isTheBestPieceMustBeLocked && puzzle.UsePuzzleSticking;
            return result;
        }
    }


#region Private methods

    public void MarkParentAsChanged()
    {
        NGUITools.MarkParentAsChanged(this._widget);
        _sprite.MarkSpriteAsParentChanged();
    }

    private void disableWidgetLayerWarning()
    {
        _widget.IsCheckLayerWarningEnabled = false;
        _sprite.DisableWidgetLayerWarning();
    }
    
    public void setCoordinates(int point)
    {
        setCoordinates(PuzzleGrid.indexToX(point), PuzzleGrid.indexToY(point));
    }

    public void setCoordinates(int x, int y)
    {
        this.coordinates.x = x;
        this.coordinates.y = y;
        applyCoordinateChange();
    }

    public void setCoordinates(ref Vector2 v)
    {
        this.coordinates = v;
        applyCoordinateChange();
    }

    /// <summary>
    /// Moves the transform to the world center of the cell held in coordinates.
    /// </summary>
    private void applyCoordinateChange()
    {
        getTransform().position = PuzzleGrid.WorldPositionToGridPosition(ref coordinates);
    }

    /// <summary>
    /// The directly grabbed piece passes false, so it is not reparented here; the group then picks
    /// up the remaining members. _picked makes repeated calls during one drag do nothing.
    /// </summary>
    public void pickUpAt(ref Vector2 pointerPosition)
    {
        if (_picked == false)
        {
            pickUpPieceAt(ref pointerPosition, false);
            _group.pickUpAt(ref pointerPosition);
        }
    }

    public void pickUpPieceAt(ref Vector2 pointerPosition, bool isPickedByGroup)
    {
        if (_picked == false)
        {
            putToOverlay(isPickedByGroup);
            // Keeps the grab offset so the piece does not jump to the pointer; releaseAt adds it
            // back.
            draggable.offset = (Vector2)getTransform().position - pointerPosition;
            _picked = true;
        }
    }

    public void moveTo(ref Vector2 pointerPosition)
    {
        if (this._picked)
        {
            draggable.dragTo(ref pointerPosition);
            this._group.dragTo(ref pointerPosition);
        }
    }


    /// <summary>
    /// Snaps this piece to the closest cell, then places every other member relative to it. The
    /// group's shift is the drop cell minus this piece's home cell: id 5 with X = 4 has home (1,
    /// 1), so a drop at (3, 2) passes (2, 1) to catchNeighbors.
    /// </summary>
    public void releaseAfterRotation(ref Vector2 pointerPosition)
    {
        var grid = PuzzleGrid.ClosestPoint(ref pointerPosition);
        _easedSnap.snapAfterRotate(grid);
        var mp = _group.getMemberPieces();
        foreach (PuzzlePiece piece in mp)
        {
            if (piece.getID() != _id)
            {
                piece.releaseAfterParentUpdate(ref grid, _id);
            }
        }
        _group.catchNeighbors(grid - PuzzleGrid.IndexToGridPosition(_id), false);
        puzzle.zUpdate();
    }
    /// <summary>
    /// The target is the parent's cell plus this piece's home offset from the parent, turned back
    /// by the current rotation. For example, parent id 5 sits at (3, 2) and this piece, id 6, has
    /// offset (1, 0). At 90 degrees, rotating by -90 gives (0, -1), so it snaps to (3, 1).
    /// </summary>
    private void releaseAfterParentUpdate(ref Vector2 gridPosition, int parent)
    {
        Vector2 target = gridPosition + PuzzleGrid.RotateWorldPosition(-pieceRotation.CurrentRotationInDegrees, PuzzleGrid.IndexToGridPosition(_id) - PuzzleGrid.IndexToGridPosition(parent));
        _easedSnap.SnapTo(target);
    }
    public void releaseAt(ref Vector2 pointerPosition, bool parentScroll)
    {
         
        if (this._picked)
        {
            
            // p is where the piece itself sits (pointer plus grab offset) and is used for
            // snapping; tp is the live pointer read again from input, used to test the scroller
            // drop.
            Vector2 p = pointerPosition + draggable.offset;
            Vector2 tp = Vector2.zero;
            getTempPointerPosition(ref tp);
            // Only a lone piece goes back to the scroller; a group is always dropped on the field.
            if (parentScroll && isOnScroller(ref tp) && _group.getGroupSize() <= 1)
            {
                putToScroller(false);
                SaveGameManager.UpdateAndSave();
            }
            else
            {
                var grid = PuzzleGrid.ClosestPoint(ref p);
                _easedSnap.SnapTo(grid);
                var mp = _group.getMemberPieces();
                // The loop also covers this piece, so every member is moved into the field
                // container, but only members still marked picked are repositioned by
                // releaseWhenParentAt.
                foreach (PuzzlePiece piece in mp)
                {
                    if (piece.getID() != _id)
                    {
                        piece.releaseWhenParentAt(ref grid, _id);
                    }
                    piece.putToField(true);
                }
                _group.catchNeighbors(grid - PuzzleGrid.IndexToGridPosition(_id), false);
                puzzle.zUpdate();
                puzzle.ShowPopUpOutAvailablePieciesForGame();
            }
            // Border pieces affect the filter, so its state is checked after any border piece is
            // dropped.
            if (IsBorderPiece) PiecesFilter.CheckAndUpdateFilterState();
            Puzzle.Instance.UpdateToTray();
			_picked = false;
		}
    }

    /// <summary>
    /// Reads the first touch if there is one, else the mouse. It converts that to world space with
    /// the main camera and adds the grab offset, giving a position comparable with p in releaseAt.
    /// </summary>
    private void getTempPointerPosition(ref Vector2 vector)
    {
        if (Input.touchCount > 0)
        {
            vector.x = Input.GetTouch(0).position.x;
            vector.y = Input.GetTouch(0).position.y;
        }
        else
        {
            vector.x = Input.mousePosition.x;
            vector.y = Input.mousePosition.y;
        }
        vector = ServiceLocator.sharedInstance.MainCamera.ScreenToWorldPoint(vector);
        vector = vector + draggable.offset;
    }

    private void releaseWhenParentAt(ref Vector2 gridPosition, int parent)
    {
        if (this._picked)
        {
            releaseAfterParentUpdate(ref gridPosition, parent);
            _picked = false;
        }
    }

    /// <summary>
    /// coordinates takes the target cell at once, so lock and field checks see the final cell while
    /// the animation runs. SetOnFinished replaces any earlier finish callback, so one
    /// snapToTargetTweenCallback fires per tween.
    /// </summary>
    public void easingStart(Vector2 from, Vector2 to, float duration, Vector2 target)
    {
        isTweenToSnapPosition = true;
        coordinates = target;
        snapTarget = target;
        _tweenPosition.tweenFactor = 0;
        _tweenPosition.from = from;
        _tweenPosition.to = to;
        _tweenPosition.duration = duration;

        _tweenPosition.SetOnFinished(new EventDelegate(snapToTargetTweenCallback));
        _tweenPosition.from = from * 0.98f;
        _tweenPosition.PlayForward();
    }

    /// <summary>
    /// Rotation snaps skip the tween and finish the snap immediately.
    /// </summary>
    public void easingRotation(ref Vector2 target)
    {
        coordinates = target;
        snapTarget = target;
        snapToTargetTweenCallback(); 
    }

    private void snapToTargetTweenCallback()
    {
        isTweenToSnapPosition = false;

        this.snapToTarget(ref snapTarget);
    }

    /// <summary>
    /// If the lock conditions hold, the piece flashes and members are locked one by one. The loop
    /// stops at the first member whose position tween is still running, so members after it stay
    /// unlocked in this call. Redraw order and saving happen only when no member is tweening, and
    /// saving is skipped once the puzzle is finished.
    /// </summary>
    public void snapToTarget(ref Vector2 target)
    {
        this.setCoordinates(ref target);

        PuzzlePiece[] members = _group.getMemberPieces();

        bool isTheBestPieceMustBeLocked = IsLocked;
        if (isTheBestPieceMustBeLocked)
        {
            DoFlash();
        }
        bool anyMemberTweening = false;
        foreach (PuzzlePiece piece in members)
        {
            if (piece._tweenPosition.enabled)
            {
                anyMemberTweening = true;
                break;
            }
            if (isTheBestPieceMustBeLocked && puzzle.UsePuzzleSticking)
            {
                piece.LockPiece();
            }
        }
        if (!anyMemberTweening)
        {
            puzzle.zUpdate();

            if (!puzzle.finished())
            {
                //after single piece snapped we need to update our save.
                SaveGameManager.UpdateAndSave();
            }
        }
    }

    /// <summary>
    /// Returns whether the piece was locked; unlike UpdateLockPieceState, it never unlocks.
    /// </summary>
    public bool TryToLock()
    {
        if (IsLocked)
        {
            LockPiece();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The piece is in its own cell when its row-major index equals its id: with X = 4, id 6 must
    /// sit at (2, 1).
    /// </summary>
    private bool IsCanLock()
    {
        bool isPieceCanBeLocked = (PuzzleGrid.PositionToIndex(ref coordinates) == _id);
        return isPieceCanBeLocked && pieceRotation.IsRightRotation;
    }

    /// <summary>
    /// Locking only disables dragging; the container and coordinates stay as they are.
    /// </summary>
    public void LockPiece()
    {
        draggable.disableDrag();
        locked = true;
    }

    public void UnlockPiece()
    {
        draggable.enableDrag();
        locked = false;
    }

    public void UpdateLockPieceState()
    {
        if (IsLocked)
        {
            LockPiece();
        }
        else
        {
            UnlockPiece();
        }
    }

    #endregion

    #region Neighbors

    //Chekker for Filter button.
    public bool IsBorderPiece { get; private set; }

    /// <summary>
    /// Rebuilds both lists from the grid, restoring any neighbors removed earlier.
    /// </summary>
    public void setNeighbors()
    {
        neighborsMap = PuzzleGrid.getNeighborsMap(this._id);
        _neighbors = PuzzleGrid.GetNeighbors(this._id);
    }

    public void removeNeighbor(int neightbor)
    {
        this._neighbors = ArrayWizard.Remove(this._neighbors, neightbor);
    }

    #endregion

    #region Grouping

    public PiecesGroup getGroup()
    {
        return this._group;
    }

    public int getGroupID()
    {
        return this._group.getID();
    }

    /// <summary>
    /// Only swaps the reference; registration in the puzzle stack is left to the caller.
    /// </summary>
    public void setGroup(PiecesGroup group)
    {
        this._group = group;
    }

    #endregion

    #region Container switchers

    /// <summary>
    /// Same field setup as putToField without the flash update; pickUpPieceAt uses it while a piece
    /// is dragged.
    /// </summary>
    private void putToOverlay(bool isChangeParent)
    {
        changeParent(isChangeParent, puzzle.containerOverlay);
        this.setFitModeToField();
        _sprite.UpdateSpriteAnchors();
        draggable.PutToContainer(false);
        onField = true;
        isFiltered = false;
        draggable.enableDrag();
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
    }

    private void putToField(bool isChangeParent)
    {
        changeParent(isChangeParent, puzzle.containerField);
        this.setFitModeToField();
        _sprite.UpdateSpriteAnchors();
        draggable.PutToContainer(false);
        onField = true;
        isFiltered = false;
        draggable.enableDrag();
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
        FlashForPieceOnField();
    }

    public static System.Action DoFlashForPieceOnField = () => { };

    /// <summary>
    /// Marks a piece as off the field: it lies outside the grid for isPieceInsideField and maps to
    /// a negative index, so IsCanLock fails.
    /// </summary>
    static Vector2 safePosition = new Vector2(-10000, -10000);

    private void putToScroller(bool isChangeParent)
    {
        // Writes the field directly, so only the logical coordinates change and the transform
        // keeps its place.
        coordinates = safePosition;
        changeParent(isChangeParent, puzzle.containerScroller);
        setFitModeToScroller();
        _sprite.UpdateSpriteAnchors();
        draggable.PutToContainer(true);
        onField = false;
        isFiltered = false;
        draggable.enableDrag();
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.Vertical);
        FlashForPieceOnField();
    }

    private void putToFilter(bool isChangeParent)
    {
        changeParent(isChangeParent, puzzle.containerFilter);
        draggable.PutToContainer(false);
        onField = false;
        isFiltered = true;
        draggable.disableDrag();
        // Unlike putToScroller, this also moves the transform, to the world center of the far-off
        // marker cell.
        setCoordinates(ref safePosition);
        draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
    }

    /// <summary>
    /// 0 is field, 1 scroller, 2 filter and 3 overlay; any other value changes nothing.
    /// </summary>
    public void putToContainer(int container, bool isChangeParent)
    {
        switch(container)
        {
            case 0:
                putToField(isChangeParent);
                break;
            case 1:
                putToScroller(isChangeParent);
                break;
            case 2:
                putToFilter(isChangeParent);
                break;
            case 3:
                putToOverlay(isChangeParent);
                break;
        }
    }

    /// <summary>
    /// Keeps the world position while reparenting, then tells NGUI that the piece and sprite
    /// widgets changed parent.
    /// </summary>
    private void changeParent(bool isChangeParent, Transform parentTransform)
    {
        if (isChangeParent)
        {
            getTransform().SetParent(parentTransform, true);
			MarkParentAsChanged();
        }
    }
   
    #endregion


    #region Utils

    /// <summary>
    /// Uses the mask's world corners 0 and 2 as the lower-left and upper-right; points on the edge
    /// count as inside.
    /// </summary>
    private bool isOnScroller(ref Vector2 position)
    {
        tempCorners = puzzle.scrollMask.worldCorners;
        return (position.x >= tempCorners[0].x && position.x <= tempCorners[2].x
            && position.y >= tempCorners[0].y && position.y <= tempCorners[2].y);
    }

    /// <summary>
    /// Clears tween callbacks so finished tweens cannot call back into a disposed piece, then
    /// disposes the parts before destroying the GameObject.
    /// </summary>
    public void Dispose()
    {
        DoFlashForPieceOnField -= FlashForPieceOnField;
        if (_tweenAlpha != null && _tweenAlpha.onFinished != null)
        {
            _tweenAlpha.onFinished.Clear();
        }
        if (_tweenPosition != null && _tweenPosition.onFinished != null)
        {
            _tweenPosition.onFinished.Clear();
        }
        _group.Dispose();
        pieceRotation.Dispose();
        draggable.Dispose();
        _sprite.Dispose();
        _sprite = null;
        UnityEngine.Object.Destroy(getGo());
    }
    #endregion

    #region Tweening

    public void PlayTweenAlpha()
    {
        _tweenAlpha.tweenFactor = 0f;
        _tweenAlpha.PlayForward();
    }
    public void ChangeAplha(float alpha)
    {
        this.getGo().GetComponent<UIWidget>().alpha = alpha;
    }
    /// <summary>
    /// Keys are over the tween's normalized progress: alpha is 0 until 0.35, rises to 1 by 0.4, and
    /// holds the last key after that.
    /// </summary>
    void CurveTweenAlpa()
    {
        int keyTimingCount = 3;
        Keyframe[] alphaKeyFrame = new Keyframe[keyTimingCount];
        alphaKeyFrame[0].time = 0f;
        alphaKeyFrame[0].value = 0f;
        alphaKeyFrame[1].time = 0.35f;
        alphaKeyFrame[1].value = 0f;
        alphaKeyFrame[2].time = 0.4f;
        alphaKeyFrame[2].value = 1f;

        _tweenAlpha.animationCurve.keys = alphaKeyFrame;
    }
    public void OnShadow()
    {
        _sprite.ShadowEnabled = true;
    }
    public void OffShadow()
    {
        _sprite.ShadowEnabled = false;
    }

    public void DoFlash(bool powerUpUsed = false)
    {
        _sprite.DoFlash(powerUpUsed);
    }

    /// <summary>
    /// PowerUpMightBeUsed returns false, so this takes the StopFlash branch.
    /// </summary>
    private void FlashForPieceOnField()
    {
        if (PowerUpMightBeUsed)
        {
            DoFlash(true);
        }
        else
        {
            StopFlash();
        }
    }

    public void StopFlash()
    {
        _sprite.StopFlash();
    }

    /// <summary>
    /// Forward fades the sprite color from white to 40% alpha from the start; any other direction
    /// plays back from the end.
    /// </summary>
    public  void PlayDarknessTween(AnimationOrTween.Direction direction)
    {
        if (direction == AnimationOrTween.Direction.Forward)
        {
            _twenColor.tweenFactor = 0f;
            _twenColor.PlayForward();
        }
        else
        {
            _twenColor.tweenFactor = 1f;
            _twenColor.PlayReverse();
        }
    }

    public float GetDarknessTweenFactor
    {
        get { return _twenColor.tweenFactor; }
    }
    #endregion

    /// <summary>
    /// True only for a piece on the field whose coordinates lie in the grid; scroller and filter
    /// pieces and big-field drops outside the grid give false.
    /// </summary>
    public bool isPieceInsideField
    {
        get { return onField && coordinates.x >= 0 && coordinates.x < PuzzleGrid.X 
                         && coordinates.y >= 0 && coordinates.y < PuzzleGrid.Y; }
    }
}
