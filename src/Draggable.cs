/*
 * Lets a puzzle piece be dragged between the scrolling tray and the play field on top of NGUI's
 * drag-and-drop item. A drag starts only when the touch direction passes an angle test against the
 * tray panel, so other strokes can scroll the tray instead. Once a drag starts, the piece's group
 * is picked up, follows the pointer through PuzzlePiece, and is released onto whichever container
 * it ends in. While the group is carried its colliders are off, and static fields expose whether a
 * piece is picked and how big its group is. Collider size and scroll behaviour are reset each time
 * the piece changes container.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(UIButtonColor))]
[RequireComponent(typeof(UIDragScrollView))]
public class Draggable : UIDragDropItem
{
	public PuzzleStack puzzleStack;
	public PuzzlePiece puzzlePiece;
	public Vector2 offset = Vector2.zero;
	/// <summary>
	/// Shared by all instances: each piece adds its widget in Start and removes it in OnDestroy.
	/// </summary>
	private static UIWidget[] siblings = new UIWidget[0];
	private Vector2 originalPosition;
	private BoxCollider2D _collider;
	private UIWidget _widjet;
	private UIButtonColor _button;
	private UIDragDropItem dragPiece;
	private BoxColliderHider colliderHider;
	private UIPanel scrollPanel;
	private bool isPickingAngleFromPiecePosition = true;
	/// <summary>
	/// Degrees added to both sides of the tray-corner angle window in OnDragStart.
	/// </summary>
	private int pickAngleOffset = 20;

	public static int PickedPiecesGroupSize;
	public static bool IsAnyPiecePicked;
	private bool _picked = false;
	private Vector2 tempVector2 = Vector2.zero;
	private Vector2 tempPointerPosition = Vector2.one;
	public bool _disabled = false;
	private Vector2 curPosition;
	private Vector2 pointerPosition;
	private bool isScale = false;

	public bool Picked
	{
		get
		{
			return _picked;
		}
		set
		{
			// Setting this also writes the static flags; clearing it resets the group size to 0.
			IsAnyPiecePicked = _picked = value;
			PickedPiecesGroupSize = value ? puzzlePiece.getGroup().getGroupSize() : 0;
		}
	}

	public bool isDisabled
	{
		get{ return _disabled;}
	}

	public Transform oldParent;
	private bool isColliderInit = false;
	private float colliderInvokeTime = 0.01f;
	private Restriction delayedRestriction;

	public void Init(PuzzlePiece puzzlePiece)
	{
		this.puzzlePiece = puzzlePiece;
	}

	protected override void Awake()
	{
		_collider = gameObject.GetComponent<BoxCollider2D>();
		_widjet = gameObject.GetComponent<UIWidget>();
		
		base.Awake();
		scrollPanel = Puzzle.Instance.scrollerScrollView.panel;
	}

	protected override void Start()
	{
		base.Start();
		
		_button = gameObject.GetComponent<UIButtonColor>();
		_button.tweenTarget = gameObject;
		_button.duration = 0.0f;
		_button.defaultColor = Color.white;
		
		dragPiece = gameObject.GetComponent<UIDragDropItem>();
		dragPiece.restriction = Restriction.Vertical;
		dragPiece.interactable = true;

		siblings = ArrayWizard.Add(siblings, _widjet);
        colliderHider = gameObject.AddComponent<BoxColliderHider>();
	}

	private void OnDestroy()
	{
		// Builds a copy of the shared array without this widget; a widget that was never added
		// (index -1) leaves the array unchanged.
		int index = System.Array.IndexOf(siblings, _widjet);
		if (index < 0) return;
		UIWidget[] rest = new UIWidget[siblings.Length - 1];
		System.Array.Copy(siblings, 0, rest, 0, index);
		System.Array.Copy(siblings, index + 1, rest, index, rest.Length - index);
		siblings = rest;
	}
	
	public void dragTo(ref Vector2 pointerPosition)
	{
		curPosition = pointerPosition + offset;
		mTrans.position = curPosition;
		if (!puzzlePiece.moved)
		{
			// Marks the piece as moved once it is more than 0.1 units (squared 0.01) from
			// originalPosition; the flag is not cleared here.
			if ((curPosition - originalPosition).sqrMagnitude > 0.01f)
			{
				puzzlePiece.moved = true;
			}
		}
	}
	protected override void OnPress(bool isPressed)
	{
		// Presses are ignored after the game ends and while more than one finger is down.
		if (Puzzle.Instance.IsGameFinished || Input.touchCount > 1)
		{
			return;
		}

		// A disabled piece that is not mid-rotation blocks its own group's pieces for the length
		// of the press; in any other case, releasing re-enables all pieces.
		if (_disabled && !puzzlePiece.pieceRotation.IsRotating)
		{
			PuzzlePiece[] pieces = puzzlePiece.getGroup().getMemberPieces();
			if (isPressed)
			{
				Puzzle.Instance.DisablePieces(pieces);
			}
			else
			{
				Puzzle.Instance.EnablePieces(pieces);
			}
		}
		else
		{
			if (!isPressed)
				Puzzle.Instance.EnablePieces();
		}

		if (Picked)
		{
			if (!isPressed)
			{
				Picked = false;
			}
		}

		base.OnPress(isPressed);
	}

	protected override void OnDrag(Vector2 delta)
	{
		if (!interactable)
			return;
		if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
			return;

		if (!_disabled && Picked)
		{
            getPointerPosition(ref pointerPosition);
			puzzlePiece.moveTo(ref pointerPosition);
		}
	}

	public void SetParent()
	{
		oldParent = mTrans.parent;
	}

    protected override void OnDragStart()
    {
        if (!interactable)
        {
            return;
        }
        if (!enabled || mTouch != UICamera.currentTouch || puzzlePiece.locked)
        {
            return;
        }
        var touchDelta = mTouch.totalDelta;
        var deltaAbsoluteAngle = Vector2.Angle(touchDelta, Vector2.right);
        // Vector2.Angle is unsigned (0 to 180), so both limits are angles from the piece to
        // corners 1 and 2 of the tray panel, widened by pickAngleOffset.
        var lowMinPickAngle = Vector2.Angle((Vector2)(scrollPanel.worldCorners[1] - puzzlePiece.getTransform().position), Vector2.right) - pickAngleOffset;
        var highMaxPickAngle = Vector2.Angle((Vector2)(scrollPanel.worldCorners[2] - puzzlePiece.getTransform().position), Vector2.right) + pickAngleOffset;
        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Horizontal)
            {
                // Under a horizontal restriction, a stroke whose angle lies strictly inside the
                // widened window does not pick the piece.
                if (deltaAbsoluteAngle > Mathf.Abs(lowMinPickAngle) && deltaAbsoluteAngle < Mathf.Abs(highMaxPickAngle))
                {
                    return;
                }

            }
            else if (restriction == Restriction.Vertical)
            {
                // Under a vertical restriction the piece is picked only when the angle is both at
                // most lowMinPickAngle and at least highMaxPickAngle; any other stroke is left to
                // the tray.
                if (deltaAbsoluteAngle > lowMinPickAngle || deltaAbsoluteAngle < highMaxPickAngle)
                {
                    return;
                }
            }
            else if (restriction == Restriction.PressAndHold)
            {
                // Press-and-hold never starts a drag from this method.
                return;
            }
        }

        StartDragging();
    }

	protected override void OnDragDropStart()
	{
		if (_disabled) return;
		isScale = false;

        base.OnDragDropStart();

		oldParent = mParent;

        // Pieces still in the tray are located through the main camera and field pieces through
        // the game camera, matching getPointerPosition.
        getPointerPosition(ref tempVector2, oldParent == Puzzle.Instance.containerScroller);
        puzzlePiece.pickUpAt(ref tempVector2);
        // A piece lifted from the tray is also moved to the game-camera pointer position right
        // after pickup.
        if (oldParent == Puzzle.Instance.containerScroller)
        {
            getPointerPosition(ref pointerPosition);
            puzzlePiece.moveTo(ref pointerPosition);
        }
        puzzlePiece.moved = false;
        Picked = true;
        // Turns off the colliders of this piece and all group members until OnDragDropRelease
        // turns them back on.
        SetColliderState(false);
	}

    private void SetColliderState(bool isEnable)
    {
        _collider.enabled = isEnable;
        foreach (var pzPiece in puzzlePiece.getGroup().getMemberPieces())
        {
            pzPiece.draggable._collider.enabled = isEnable;
        }
    }

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (isScale) return;

		base.OnDragDropRelease(surface);
        getPointerPosition(ref tempVector2);
        // The second argument tells the piece whether it was dropped into the tray container.
        puzzlePiece.releaseAt(ref tempVector2, mParent == Puzzle.Instance.containerScroller);

		UpdateScrollView();
        
		Picked = false;
		// Clears NGUI's press and touch state so the released piece no longer tracks that touch.
		mPressed = false;
		mTouch = null;
        // The drop sound plays only for an unlocked piece that ended on the field.
        if (puzzlePiece.onField && puzzlePiece.draggable && !puzzlePiece.locked)
        {
            MusicPlayer.PlayPuzzlePutToFieldSound();
        }
        SetColliderState(true);
	} 
	
	void OnDoubleClick()
	{
		if(puzzlePiece.onField) return;
		
		Puzzle.Instance.ResetTrayPositionAnimated();
	}
	
	public void UpdateScrollView()
	{
		if(mDragScrollView != null)
		{
			mDragScrollView.scrollView = gameObject.GetComponentInParent<UIScrollView>();
		}
	}

    private void getPointerPosition(ref Vector2 pointerPosition, bool isPieceOnScroller = false)
    {
        if (Input.touchCount > 0)
        {
            tempPointerPosition.x = Input.GetTouch(0).position.x;
            tempPointerPosition.y = Input.GetTouch(0).position.y;
        }
        else
        {
            tempPointerPosition.x = Input.mousePosition.x;
 			tempPointerPosition.y = Input.mousePosition.y;
        }
		if (isPieceOnScroller) {
			// ScreenToWorldPoint receives the 2D position with z set to 0, and the result is cut
			// back to x and y.
			tempPointerPosition = ServiceLocator.sharedInstance.MainCamera.ScreenToWorldPoint (tempPointerPosition);
		} else {
			tempPointerPosition = ServiceLocator.sharedInstance.GameCamera.ScreenToWorldPoint (tempPointerPosition);
		}
        pointerPosition = tempPointerPosition;
    }

    public void PutToContainer(bool isOnScroller)
	{
		// On the field NGUI keeps the collider sized to the widget; in the tray the collider is
		// sized by hand to the grid cell.
		_widjet.autoResizeBoxCollider = !isOnScroller;
        _collider.enabled = true;
        if(isOnScroller)
        {
            // Resizing is deferred with Invoke; only the first call waits 0.01 seconds, and later
            // calls use a delay of 0.
            Invoke("ResizeColliderToScrollerSize", colliderInvokeTime);
        }
        else
        {
            Invoke("ResizeCollider", colliderInvokeTime);
        }
        if (!isColliderInit)
        {
            isColliderInit = true;
            colliderInvokeTime = 0.00f;
        }
    }

    private void ResizeColliderToScrollerSize()
    {
        // Makes a square collider one tray cell wide and passes tray drags to the scroll view.
        _collider.size = Vector2.one*Puzzle.Instance.scrollerGrid.cellWidth;
        mDragScrollView.enabled = true;
    }

    private void ResizeCollider()
    {
        _widjet.ResizeCollider();
        var smooth = 0.09f;
        // The expression reduces to 1 + Mode × 0.09, so Mode 2 enlarges the collider by 18
        // percent; field drags no longer scroll the tray.
        _collider.size *= 1 + (GameState.TotalModes - (GameState.TotalModes - GameState.Mode))*smooth;
        mDragScrollView.enabled = false;
    }

    public void disableDrag()
    {
        _disabled = true;
    }

	public void enableDrag()
    {
        _disabled = false;
    }

	public void UpdateDraggableRestrictions(Restriction restriction)
	{
		if(dragPiece != null)
		{
			dragPiece.restriction = restriction;	
		}
		else
		{
			// Before Start has cached dragPiece, the value is stored and applied 0.01 seconds
			// later by DelayedUpdate.
			delayedRestriction = restriction;
			Invoke("DelayedUpdate", 0.01f);
		}
	}

    private void DelayedUpdate()
    {
        dragPiece.restriction = delayedRestriction;
    }

	public void Dispose()
	{	
		if(this != null)
		{
			// Cancels a restriction update still pending from UpdateDraggableRestrictions.
			CancelInvoke("DelayedUpdate");
		}
	}

    private void OnApplicationFocus(bool hasFocus)
    {
        OnFocusChange(hasFocus);
    }

    private void OnApplicationPause(bool paused)
    {
        // Pausing is treated as losing focus, and either one ends any drag in progress.
        OnFocusChange(!paused);
    }

    public void OnFocusChange(bool hasFocus)
    {
        if (!hasFocus)
        {
            StopDragging(gameObject);
        }
    }
}
