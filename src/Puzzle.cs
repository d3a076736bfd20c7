/*
 * Runs one jigsaw game scene from loading to completion. Start loads and saves the game state,
 * Prepare sets up the grid and starts loading the picture, and Update then works in two
 * frame-budgeted phases: it cuts the texture, then creates one PuzzlePiece per grid cell. The
 * flags started, cutting, placing and _ready move through these phases in that order, and most
 * gameplay calls only make sense once _ready is true. After that, the class shuffles and lays out
 * pieces, dims and restores them, gathers them into the tray, and declares the game finished when
 * the stack reports one group. Dispose tears all of this down.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PuzzleGame.Game.Piece;
using DLC;
using Ionic.Zlib;
using UnityEngine;
using Game.UI.GameControls.HideableControls;
using Assets.Scripts.Shared.Engine;
using Game.UI;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Statistics;
using Ads;
using Game.UI.GameControls;

public class Puzzle : MonoBehaviour {

	/// <summary>
	/// Update pre-decrements before testing, so at most 63 cutting steps run per frame. By the same
	/// rule, MAX_PUTS_PER_FRAME allows at most 11 placements per frame.
	/// </summary>
	private const int MAX_CUTS_PER_FRAME = 64;
	private const int MAX_PUTS_PER_FRAME = 12;
	/// <summary>
	/// Both atlas arrays hold one entry per mapped texture, at matching indices. The flash set uses
	/// the Custom/Brightness shader and its components stay disabled; the other set uses
	/// Unlit/Transparent Colored. Both stay null until FinishCutting.
	/// </summary>
	private UIAtlas[] _pieceAtlas;
	private UIAtlas[] _pieceAtlasForFlash;

	private PuzzlePiece[] puzzlePieces;
	private PuzzlePiecesLimiter puzzlePiecesLimiter;

	public static event Action OnGameStart;
	public PuzzleStack puzzleStack;	

    public UIWidget scrollMask;
    public Transform containerFieldPanel;
    public Transform containerField;
    public Transform containerOverlay;
    public UIScrollView scrollerScrollView;
	public UIGrid scrollerGrid;
    public Transform containerScroller;
    public Transform containerFilter;

    public PiecesFilter piecesFilter;

    public PuzzlePiece[] Pieces { get { return this.puzzlePieces; } }

    public static Puzzle Instance { get { return _instance; } }
	public GameCameraController GameCameraController;
	public GameObject Toolbar;
	public UIPanel FieldPanel;
	public PowerUpTray powerUpTray;

    [HideInInspector]//使用 磁铁 功能的开关
    public bool UsePuzzleSticking;

    public GameObject btnOpenGameMenu;
    public ReduceUIButton btnReduce;
    private IHideableControlManager _hideableControlsManager;
    private GameMenuViewController _gameMenuViewController;

    public bool IsGamePlaying { get { return _ready; } }
    /// <summary>
    /// Unity's bool conversion makes this false when no instance exists or the instance has been
    /// destroyed.
    /// </summary>
    public static bool IsPuzzleCutting { get { return Instance && Instance.cutting; } }
    public static bool IsPuzzlePlacing { get { return Instance && Instance.placing; } }
    public bool IsGameFinished { get { return this.isFinished; } }
    public bool IsGameMenuOpened { get { return _gameMenuViewController.isMenuOpened; } }
	public bool IsAnyPieceRotating {
		// Builds a list from the piece array on every read and scans it. It is true only when
		// rotation is enabled and at least one piece is rotating. Needs puzzlePieces to be
		// allocated.
		get { return PieceRotation.IsRotationEnabled && this.puzzlePieces.ToList().Find(item => item.pieceRotation.IsRotating) != null; }
	}
    public bool isMagnetUseOnAnyPiece
    {
        get { return this.puzzlePieces.ToList().Find(item => item.isTweenToSnapPosition) != null; }
    }
    public bool isAnyPieceOnField
    {
        get { return this.puzzlePieces.ToList().Find(item => item.onField) != null ; }
    }

	/// <summary>
	/// Set in Awake. A later Awake on another Puzzle replaces it.
	/// </summary>
	private static Puzzle _instance;
	public BackgroundHint hint;
	public ProgressReporterBehaviour progress;
	private bool _ready = false;
	private bool cutting = false;
	private bool placing = false;
	/// <summary>
	/// Index of the last created piece. FinishCutting sets it to -1 so that the first
	/// IncrementalPlacing increment yields 0.
	/// </summary>
	private int placed = 0;
	private int piecesCount;
	private bool isFinished = false;
	private bool started = false;
	public bool GameStarted { get { return started; } }
	/// <summary>
	/// Passed to TextureWizard.StartTexturePreparation when cutting begins.
	/// </summary>
	private const float overlap = 0.25f;
	public float Overlap { get { return overlap; } }
	private void Awake ()
	{
        // When Awake runs, puzzlePieces is still null, so this only copies the setting into
        // UsePuzzleSticking.
        this.UpdateUsingPuzzleStrickingState();
        _instance = this;
		Input.multiTouchEnabled = true;
        this.InitUIManager();
		this.powerUpTray = FindObjectOfType<PowerUpTray>();
        this._hideableControlsManager = InterfaceHelper.FindObject<IHideableControlManager>();
	}

    private void InitUIManager()
    {
        this._uiManager = this.gameObject.AddComponent<UIManager>();
        this._uiManager.Init();
    }

    /// <summary>
    /// Runs from Awake and whenever the settings raise OnStickingUpdate. Pieces refresh their lock
    /// state only after placement has finished and _ready is set.
    /// </summary>
    private void UpdateUsingPuzzleStrickingState()
    {
        this.UsePuzzleSticking = Constants.EnablePuzzleStiking;
        if (this.puzzlePieces != null && this._ready)
        {
            foreach (PuzzlePiece _puzzlePiece in this.puzzlePieces)
            {
                _puzzlePiece.UpdateLockPieceState();
            }
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so a disabled scene does not receive settings
        // events.
        SettingsViewController.OnStickingUpdate += UpdateUsingPuzzleStrickingState;
    }
    private void OnDisable()
    {
        SettingsViewController.OnStickingUpdate -= UpdateUsingPuzzleStrickingState;
    }

    private UIManager _uiManager;

    /// <summary>
    /// Reads PuzzleGrid's static dimensions. It is meaningful only after PuzzleGrid.init runs in
    /// Prepare.
    /// </summary>
    public int Size { get { return PuzzleGrid.X * PuzzleGrid.Y; } }
    bool _isPuzzlesDisabled;
    void Start ()
	{
        piecesFilter.Puzzle = this;
        SaveGameManager.GetState();
        
        // A save marked completed is reset before anything else reads it, so a finished puzzle
        // starts over instead of being restored.
        if (SaveGameManager.state.completed)
            SaveGameManager.Reset(PieceRotation.IsRotationEnabled);
        
        SaveGameManager.state.ResetSeed();
        
        // The seed is saved before preparation. The same state.seed value later drives both
        // TextureWizard's cutting and PuzzlePiecesLimiter.
        SaveGameManager.Save();
        progress.ShowMe();
        
        _ready = false;
		
        Debug.Log("Puzzle Start: " + Development.ReportTime());
		
        StartCoroutine(Prepare());
	}
    IEnumerator Prepare()
    {
        yield return new WaitForSeconds(0.2f);

        var fieldSize = GameState.GetGameFieldSize();

        // The grid must be initialised first: setFieldSize, Size and the array lengths below all
        // depend on it.
        PuzzleGrid.init(GetCorners(containerFieldPanel), fieldSize.Xcount, fieldSize.Ycount);

        setFieldSize();

        piecesCount = Size;
        puzzleStack = new PuzzleStack(this, piecesCount);
        puzzlePieces = new PuzzlePiece[piecesCount];

        string texturePath = GameState.LastUsedPicture.TexturePath;

        // StartCoroutine returns at the coroutine's first yield, the WWW load. So the limiter
        // below is assigned before cutting, and therefore placement, can begin.
        StartCoroutine(StartTexturePreparation(texturePath));
        UIManager.HideLoadingView();

        AdsManager.RequestInterstital();

        puzzlePiecesLimiter = new PuzzlePiecesLimiter(GameState.PiecesLimit, piecesCount, SaveGameManager.state.seed);
    }

	/// <summary>
	/// Valid only after CreateAtlases has run in FinishCutting. Before that the arrays are null.
	/// </summary>
	public UIAtlas GetAtlas(int index)
	{
		return _pieceAtlas[index];
	}
	public UIAtlas GetAtlasForFlash(int index)
	{
		return _pieceAtlasForFlash[index];
	}
	private void CreateAtlases()
	{   
        // Builds one atlas pair per texture in TextureWizard.mappedTextures. These textures are
        // read here, after IncrementalPreparation has reported completion.
        int atlasesCount = TextureWizard.mappedTextures.Length;
	
		_pieceAtlasForFlash = new UIAtlas[atlasesCount];
		_pieceAtlas = new UIAtlas[atlasesCount];

        for (int i = 0; i < atlasesCount; i++) {
            CreateAtlas(i);
        }
	}
	private void CreateAtlas(int atlasIndex)
	{
        // Both atlases are added as components on this GameObject. Dispose destroys their
        // textures, materials and components.
        _pieceAtlasForFlash[atlasIndex] = gameObject.AddComponent<UIAtlas>();
        var spriteMaterial = new Material(Shader.Find("Custom/Brightness"));
        spriteMaterial.SetTexture("_MainTex", TextureWizard.mappedTextures[atlasIndex]);
        _pieceAtlasForFlash[atlasIndex].spriteMaterial = spriteMaterial;
		_pieceAtlasForFlash[atlasIndex].enabled = false;

		_pieceAtlas[atlasIndex] = gameObject.AddComponent<UIAtlas>();
        var visibleSpriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        visibleSpriteMaterial.SetTexture("_MainTex", TextureWizard.mappedTextures[atlasIndex]);
        _pieceAtlas[atlasIndex].spriteMaterial = visibleSpriteMaterial;
        Debug.Log("TEXTURE SIZE=" + _pieceAtlas[atlasIndex].texture.width + "x" + _pieceAtlas[atlasIndex].texture.height);
        GeneratorAtlasPuzzle.SaveMaterial(atlasIndex);
	}

    void PrepareScroller()
    {  
        // Cells are 60 units wider than the preset piece size and exactly as tall. For example, a
        // preset of 100 gives 160x100 cells.
        scrollerGrid.cellWidth = PuzzleElement.presetPieceSizeWhenOnScroller + 60;  
        scrollerGrid.cellHeight = PuzzleElement.presetPieceSizeWhenOnScroller;
        scrollerGrid.Reposition();
        scrollerScrollView.RestrictWithinBounds(true);
    }
	IEnumerator StartTexturePreparation(string path)
	{
        // Loads the picture from the local file path. Setting cutting and started afterwards is
        // what lets Update begin its incremental work.
        using (WWW www = new WWW("file:///" + path))
        {
            yield return www;

            TextureWizard.LoadTexture(www.texture);
            TextureWizard.Reset();
            cutting = true;
            TextureWizard.StartTexturePreparation(overlap, SaveGameManager.state.seed);
            started = true;

            hint.IsInitializedHintSize = true;

            www.Dispose();
        }
	}


    public void Dispose()
    {
        // The teardown runs in sequence inside one try, so the first exception logs and skips all
        // remaining steps. TrackGameEnd sits outside the try and runs either way.
        try
        {
            AdsManager.HideBanner();

            ServiceLocator.sharedInstance.OverlayCamera.clearFlags = CameraClearFlags.SolidColor;
            ServiceLocator.sharedInstance.OverlayCamera.transform.SetParent(null);

            ServiceLocator.sharedInstance.root.SetActive(false);

            AssemblePageUIManager.instance.Dispose();
            this.GameCameraController.Dispose();
            this._hideableControlsManager.Dispose();
            AdsManager.HideBanner();
            AdsManager.DisposeBanners();
            PuzzlePowerupHelper.Dispose();

            this.StopAllCoroutines();
            
            if (this.puzzleStack != null)
            {
                this.puzzleStack.Dispose();
                this.puzzleStack = null;
            }

            if (this.puzzlePieces != null)
            {
                for (int i = 0; i < this.puzzlePieces.Length; i++)
                {
                    if (this.puzzlePieces[i] != null)
                    {
                        this.puzzlePieces[i].Dispose();
                    }
                }

                this.puzzlePieces = null;
            }

            // Atlas cleanup needs both arrays to be allocated. For each entry it destroys the
            // texture, clears the reference, destroys the material, clears it, and then destroys
            // the component.
            if (_pieceAtlas != null && _pieceAtlasForFlash != null)
            {
                if (this._pieceAtlas.Length > 0)
                {
                    for (int i = 0; i < this._pieceAtlas.Length; i++)
                    {
                        UnityEngine.Object.Destroy(this._pieceAtlas[i].spriteMaterial.mainTexture);
                        this._pieceAtlas[i].spriteMaterial.mainTexture = null;
                        UnityEngine.Object.Destroy(this._pieceAtlas[i].spriteMaterial);
                        this._pieceAtlas[i].spriteMaterial = null;
                        UnityEngine.Object.Destroy(this._pieceAtlas[i]);
                    }

                    this._pieceAtlas = null;
                }

                if (this._pieceAtlasForFlash.Length > 0)
                {
                    for (int i = 0; i < this._pieceAtlasForFlash.Length; i++)
                    {
                        UnityEngine.Object.Destroy(this._pieceAtlasForFlash[i].spriteMaterial.mainTexture);
                        this._pieceAtlasForFlash[i].spriteMaterial.mainTexture = null;
                        UnityEngine.Object.Destroy(this._pieceAtlasForFlash[i].spriteMaterial);
                        this._pieceAtlasForFlash[i].spriteMaterial = null;
                        UnityEngine.Object.Destroy(this._pieceAtlasForFlash[i]);
                    }

                    this._pieceAtlasForFlash = null;
                }
            }
            this._uiManager.Dispose();

            TextureWizard.Dispose();

            this.hint.Dispose();
            this.progress.Dispose();
            BackgroundManager.DisposeBackground();

            GCCollector.DisposeAtlas("Game");
        }
        catch(Exception ex)
        {
            Debug.LogError("Error Puzzle OnDestroy " + ex);
        }
        Statistics.TrackGameEnd();
    }

	void Update ()
	{
		// Update does work only while loading: after started is set and before _ready.
		if (!_ready && started) {
			if (cutting) {
				int cutsForThisFrame = MAX_CUTS_PER_FRAME;
				// The loop ends as soon as FinishCutting sets placing, so placement can begin in
				// the same frame.
				while((-- cutsForThisFrame) > 0 && !placing) {
					if (!TextureWizard.IncrementalPreparation()) {
						progress.Refresh((1.0f * placed + 1) / Size);
					} else {
						FinishCutting();
					}
				}
			}
			if (placing) {
				int putsForThisFrame = MAX_PUTS_PER_FRAME;
				while((-- putsForThisFrame) > 0 && !_ready) {
					if (!IncrementalPlacing()) {
						// Progress during placement is (placed + 1) / Size. For example, with
						// placed = 9 and Size = 100 the bar shows 0.1.
						progress.Refresh((1.0f * placed + 1) / Size);
					} else {
						FinishPlacing ();
					}
				}
			}
		}
	}

    public void OffPowerUpClick()
    {

    }

    void FinishCutting()
	{
		hint.SetTexture(TextureWizard.originalTexture);

		cutting = false;
		// Setting placed to -1 makes the first IncrementalPlacing increment create piece 0.
		placed = -1;
		placing = true;
		
		CreateAtlases ();

        Statistics.TrackGameStart(GameState.isStartedNewGame, DLC.Content.GetActivePictureSet().Alias, GameState.GetGameFieldSize(), GameState.LastUsedPicture.IndexInPictureSet, PieceRotation.IsRotationEnabled);
        AssemblePageUIManager.instance.InitTimersGameScene();
	}
	/// <summary>
	/// Each call creates the next piece and returns false; the call after the last index returns
	/// true. For example, with Size 4, calls create pieces 0 to 3 and the fifth call (placed = 4)
	/// returns true. The last constructor argument is true for indices the limiter does not list as
	/// available. Only new games get a random rotation, and the scroller grid is laid out once,
	/// when piece 0 exists.
	/// </summary>
	private bool IncrementalPlacing() 
    {
		placed ++;
        if (placed < Size)
        {
            puzzlePieces[placed] = new PuzzlePiece(this, placed, containerScroller, !puzzlePiecesLimiter.AvailablePieces.Contains(placed));
            SaveGameManager.state.AddPiece(placed, puzzlePieces[placed]);
            if (GameState.isStartedNewGame)
            {
                puzzlePieces[placed].pieceRotation.RotateRandom ();
            }
            if (placed == 0)
            {
                PrepareScroller();
            }
            
			return false;
		}
		return true;
	}

    void FinishPlacing()
	{
		for (int i = 0; i < _pieceAtlas.Length; i++) 
        {
			_pieceAtlas[i].MarkSpriteListAsChanged();
		}
		// Order matters: the tray is shuffled, then saved groups are rebuilt, which can already
		// call finished, and only then are pieces reparented and the state saved.
		shuffleMembers();
		collectGroups();

		Debug.Log("Initialized: " + Development.ReportTime());

		progress.HideMe();		

        foreach (PuzzlePiece p in puzzlePieces)
        {
            p.draggable.SetParent ();
        }

        SaveGameManager.UpdateAndSave();
		placing = false;
		_ready = true;
        // The border filter is turned on for new games, and for restored games that saved it as
        // enabled.
        bool isFilterMustBeEnabled = GameState.isStartedNewGame || SaveGameManager.state.filterEnabled;
        hint.ChangeState(true);
        PiecesFilter._ToggleBorderFilterState(isFilterMustBeEnabled);
        scrollerScrollView.ResetPosition();

        _gameMenuViewController = new GameMenuViewController(this.btnOpenGameMenu, this._hideableControlsManager);
        NavigationController.PushViewController(this._gameMenuViewController);

        this.ShowPopUpOutAvailablePiecies(true);
        this.ShowPopUpOutAvailablePieciesForGame();
        Tutorials.ManagerTutorial.Instance.FindTutorial();
        Tutorials.ManagerTutorial.Instance.ShowTutorial(null);

        // Pieces are laid out around the field only for a new big-field game when pieces do not
        // start in the tray.
        if (GameState.isStartedNewGame && GameState.IsBigFieldEnabled && !Constants.PieceInTrayOnStart)
        {
            PutOutPieces();
        }

        PuzzlePowerupHelper.Puzzle = this;
        // OnGameStart fires last, after every piece and controller is set up.
        ActionExtensions.CallActionIfNotNull(OnGameStart);
	}

	/// <summary>
	/// Returns the pieces in the same order as the indices. An index outside the piece array
	/// throws.
	/// </summary>
	public PuzzlePiece[] getPieces(int[] list)
	{
		PuzzlePiece[] result = new PuzzlePiece[list.Length];
		int i = 0;
		foreach (int ind in list) {
			result[i] = puzzlePieces[ind];
			i ++;
		}
		return result;
	}

    /// <summary>
    /// Returns true as soon as one listed piece is locked. An empty list gives false.
    /// </summary>
    public bool getPiecesLockedStatus(int[] list) {
       
        for(var i = 0; i < list.Length; i ++) {
            if (puzzlePieces[list[i]].locked) {
                return true;
            }
        }
        return false;
    }


	public bool finished ()
	{
        
        // isFinished makes completion happen only once. Later calls return false even when one
        // group remains.
        if (!isFinished && puzzleStack.ActiveGroupsCount == 1) {
			GameCameraController.HideGuiControls ();
			AssemblePageUIManager.instance.BehaviorShowPreview.ClosePreview();
            AssemblePageUIManager.instance.NativeWatermarkShare.SetWaterMarkTextureVisible(true);

            AdsManager.HideBanner();
            AdsManager.DisposeBanners();

			isFinished = true;
			arrangeCompletedPieces();
            MusicPlayer.PlayCongratulationsSound();
            SaveGameManager.state.completed = true;
            SaveGameManager.state.rotation = PieceRotation.IsRotationEnabled;
            SaveGameManager.UpdateAndSave();
            GameCameraController.ResetCamera();
			Debug.Log("puzzle finished "+ GameState.Mode);
		    Statistics.TrackGameComplete(GameState.LastPictureSetAlias, GameState.Mode, GameState.LastUsedPicture.IndexInPictureSet, PieceRotation.IsRotationEnabled);
            Game.UI.PopUpNickNameViewController.NeedShowPopUp = true;
            return true;
		}
		return false;
	}

	/// <summary>
	/// Every piece is rotated back, moved to the grid cell of its own ID, and has dragging
	/// disabled.
	/// </summary>
	void arrangeCompletedPieces()
	{
		for(int i = 0; i < Size; i ++) {
            puzzlePieces[i].pieceRotation.RotateToNormal();
			puzzlePieces[i].setCoordinates(puzzlePieces[i].ID);
			puzzlePieces[i].draggable.disableDrag();
		}
	}
	/// <summary>
	/// Only pieces whose parent is the scroller container take part. With more than two, each pass
	/// picks a random remaining piece and gives it the next sibling index j and x = j*50; three
	/// pieces end at x 0, 50 and 100. With one or two pieces, the order is left as it is.
	/// </summary>
	public void shuffleMembers()
    {
		List<Transform> scrollPieces = new List<Transform>();
		int scrollPieceCount = 0;
		for (int i = 0; i < piecesCount; i++) 
        {
            PuzzlePiece puzzlePiece = puzzlePieces[i];
			GameObject go = puzzlePiece.getGo();
			Transform trans = go.transform;
            if (trans.parent.Equals(containerScroller.transform)){
				scrollPieces.Add(trans);
				scrollPieceCount++;
			}
		}

		if (scrollPieceCount > 2) {
			var j = 0;
			for (int i = scrollPieceCount; i > 0; i--) 
            {      
				var k = UnityEngine.Random.Range(0, i);
				var trans = scrollPieces[k];
				trans.SetSiblingIndex(j);
				trans.localPosition = new Vector3(j*50, trans.localPosition.y, trans.localPosition.z);
				j ++;
				scrollPieces.Remove(trans);
			}
		}
        UpdateScrollerGrid();
	}
    public void DisablePieces()
    {
        DisablePieces(this.puzzlePieces);
    }
    /// <summary>
    /// _isPuzzlesDisabled is shared by both overloads, so a second disable call does nothing until
    /// EnablePieces runs. Only pieces on the field are darkened.
    /// </summary>
    public void DisablePieces(PuzzlePiece[] pieces)
    {
        if (_isPuzzlesDisabled) return;
        _isPuzzlesDisabled = true;
        for (int i = 0; i < pieces.Length; i++)
        {
            if (!pieces[i].onField) continue;
            pieces[i].PlayDarknessTween(AnimationOrTween.Direction.Forward);
        }
    }
    public void EnablePieces()
    {
        EnablePieces(this.puzzlePieces);
    }
    /// <summary>
    /// Reverses the tween only on field pieces whose darkness factor is above zero.
    /// </summary>
    public void EnablePieces(PuzzlePiece[] pieces)
    {
        if (!_isPuzzlesDisabled) return;
        _isPuzzlesDisabled = false;
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i].onField && pieces[i].GetDarknessTweenFactor > 0)
                pieces[i].PlayDarknessTween(AnimationOrTween.Direction.Reverse);
        }
    }

    public void PutOutPieces() 
    {
        // Nothing is laid out when the pieces limit is below the piece count.
        if (GameState.PiecesLimit < piecesCount)
        {
            return;
        }

        List<PuzzlePiece> pieces = new List<PuzzlePiece>(this.puzzlePieces);
        pieces.Shuffle();

        int factor = 0;
        int pieceNumber = 0;
    
        // The scan range extends past the grid on every side. For X = Y = 10: startY = -ceil(4.2)
        // = -5, endY = ceil(16.2) = 17, startX = -ceil(3.6) = -4, endX = ceil(15.6) = 16.
        int startY = -Mathf.CeilToInt((PuzzleGrid.Y + 2) * 0.35f);
        int endY = Mathf.CeilToInt((PuzzleGrid.Y + 2) * 1.35f);
        int startX = -Mathf.CeilToInt((PuzzleGrid.X + 2) * 0.3f);
        int endX = Mathf.CeilToInt((PuzzleGrid.X + 2) * 1.3f);

        for(int y = startY; y < endY; y ++) 
        {
        	int intervalFactor = checkLastLineOffset(pieceNumber);
            // Uses every second column. factor shifts alternate rows by one column. Pieces already
            // on the field are skipped without using a cell.
            for(int x = startX + intervalFactor; x < endX - 1 && pieceNumber < pieces.Count; x += 2) 
            {
                if(pieces[pieceNumber].onField) 
                {
                    pieceNumber++;
                    continue;
                }

                int newX = x + factor;
                if(pieceNumber < puzzlePieces.Length) 
                {
                    // Cells inside the band from -1 to the grid size on either axis are skipped,
                    // so pieces land only around the field. A piece left over when the scan ends
                    // stays where it was.
                    if (((y < -1 || y > PuzzleGrid.Y) || (newX < -1 || newX > PuzzleGrid.X)) &&
                        !pieces[pieceNumber].onField) 
                    {
                        putOutPiece(pieces[pieceNumber++], new Vector2(newX, y));
                    }
                }
            }
            factor = factor == 0 ? 1 : 0;
        }

        pieces.Clear();
        PiecesFilter._ToggleBorderFilterState(false);
        SaveGameManager.UpdateAndSave();
    }
    /// <summary>
    /// When the remaining pieces, doubled, fit within twice the grid width, the row start is offset
    /// to centre them and forced even. For X = 10 with 3 left: (20-6)/2-1 = 6. With 4 left:
    /// (20-8)/2-1 = 5, which becomes 4. pieceIndex counts the shuffled list, including skipped
    /// pieces.
    /// </summary>
    private int checkLastLineOffset(int pieceIndex)
    {
        int offset = 0;
        int pieceCount = (puzzlePieces.Length - pieceIndex) * 2;
        int doublePuzzleWidth = PuzzleGrid.X * 2;
        if (pieceCount <= doublePuzzleWidth)
        {
            offset = (doublePuzzleWidth - pieceCount) / 2 - 1;
            offset += offset % 2 == 0 ? 0 : -1;
        }
        return offset;
    }
    private void putOutPiece(PuzzlePiece piece, Vector2 coord)
    {
        piece.putToContainer(0, true);
        piece.setCoordinates(ref coord);
    }
    public void ToggleFieldLockerState()
    {
        AssemblePageUIManager.instance.ToggleFieldLockerState();
    }
    public void UpdateScrollerGrid()
	{
		scrollerGrid.Reposition ();
        scrollerScrollView.ResetPosition();
	}

	/// <summary>
	/// For restored field pieces, the offset between a piece's grid position and the home position
	/// of its ID is passed to catchNeighbors to rebuild its group. For example, a piece one cell
	/// right of home gives (1,0). finished is then checked, so a restored complete board ends
	/// immediately.
	/// </summary>
	void collectGroups()
	{
		foreach(PuzzlePiece p in puzzlePieces) 
        {
            if(p.onField)
            {
                p.TryToLock();
                Vector2 gridPosition = p.GridPosition;
                Vector2 gridIndexPosition = PuzzleGrid.IndexToGridPosition(p.ID);
			    Vector2 position = gridPosition - gridIndexPosition;
                p.getGroup().catchNeighbors(position, false);
            }
		}
		zUpdate();
		finished();
	}
	public void zUpdate()
	{
		// Small groups are pulled up before the pieces are rearranged.
		puzzleStack.pullSmallGroupsUp();
		puzzleStack.RearrangePieces();
	}

	public void setFieldSize()
	{
        if (ResizeableFieldBehaviour._ResizeField != null)
        {
            ResizeableFieldBehaviour._ResizeField(GetCorners(containerFieldPanel));
        }
	}
	/// <summary>
	/// Corners run bottom-left, top-left, top-right, bottom-right, taken from the absolute widget
	/// bounds with z set to 0.
	/// </summary>
	public Vector3[] GetCorners (Transform trans) 
	{
		var b = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
		Vector3[] v = new Vector3[4];
		v[0] = new Vector3(b.min.x, b.min.y);
		v[1] = new Vector3(b.min.x, b.max.y);
		v[2] = new Vector3(b.max.x, b.max.y);
		v[3] = new Vector3(b.max.x, b.min.y);

		return v;
	}

	public void FindPieces()
	{
        foreach (PuzzlePiece p in puzzlePieces) 
        {
            if (!p.isFiltered)
            {
                // Unfiltered pieces that are off the field or alone in their group go to container
                // 1. Pieces in multi-piece groups stay on the field.
                if (!p.onField || p.getGroup().getGroupSize() == 1)
                {
                    p.putToContainer(1, true);
                }
            }
		}
		zUpdate();
		UpdateScrollerGrid();
		SaveGameManager.UpdateAndSave();
        ChangeStateTray(true);
	}

    public void ShowPopUpOutAvailablePiecies(bool isStart)
    {
    }

    public void ShowPopUpOutAvailablePieciesForGame()
    {
    }

    public void ChangeStateTray(bool isOpen)
    {
        if (isOpen)
            btnReduce.OpenTray();
        else
            btnReduce.CloseTray();
    }

	public bool isExistPieceInTray
	{
		// True while either tray container, the filter or the scroller, has any child.
		get{ return containerFilter.childCount + containerScroller.childCount > 0; }
	}

	public bool isExistPiecesOutsideFiled
	{
		get
        { 
            return puzzlePieces.ToList().Exists(item => item.onField && !item.isPieceInsideField);
        }
	}

	public void UpdateToTray()
	{
		// Both branches stop the button; only an empty tray also closes it, with a delay.
		if (isExistPieceInTray)
			btnReduce.Stop();
		else
		{
			btnReduce.Stop();
			btnReduce.CloseTrayWithDelay();
		}
	}
	
	public void ResetTrayPositionAnimated()
	{
		// Springs the scroll view to the negated start scroll x, with strength 8.
		SpringPanel.Begin(scrollerScrollView.gameObject, new Vector2(-scrollerScrollView.GetStartScrollXPosition(), 0f), 8);
	}
}
