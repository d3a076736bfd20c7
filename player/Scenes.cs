// The game's scenes as the player builds them: the root objects with the game's own components that the code expects
// in each scene (loading, menu, game), registered with the Unity stand-in's Host.
using System;
using Assets.Scripts.Shared;
using Game.UI;
using Tips.LoadingTip;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Scenes
	{
		// The layers of the field (seen by the game camera) and of the carried pieces (seen by the overlay camera); the UI camera sees the rest.
		const int FieldLayer = 8, OverlayLayer = 9;

		public static void Register()
		{
			// The game's server is always this machine: the stand-in server's default port unless GAME_SERVER says otherwise.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
				Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:5055");
			Host.RegisterScene(SceneManager.LOADING_SCENE, BuildLoading);
			Host.RegisterScene(SceneManager.MENU_SCENE, BuildMenu);
			Host.RegisterScene(SceneManager.GAME_SCENE, BuildGame);
		}

		// Loads the first scene and runs its first frame.
		public static void Start()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(SceneManager.LOADING_SCENE);
			Host.Step();
		}

		// ImagesSaver begins the scene: it copies the prepacked sets into the data folder, then loads the menu.
		// FeatureManager lives here: its feature list is static and filled once, and the menu reads its instance while it awakes.
		static void BuildLoading()
		{
			GameObject uiRoot = UIRootWithCamera();
			GameObject loadingView = Instantiate("Prefabs/UI/LoadingView", uiRoot);
			loadingView.AddComponent<LoadingTips>().TipsLabel = loadingView.GetComponentInChildren<UILabel>(true);
			GameObject tips = TipsManager();
			GameObject features = Root("FeatureManager", typeof(FeatureManager));
			// The game shows the shared photos section (my shared photos, the store's social tab).
			features.GetComponent<FeatureManager>().IsShowSharedSection = true;
			GameObject saver = Root("ImagesSaver", typeof(ImagesSaver));
			Activate(uiRoot, tips, features, saver);
		}

		// GameManager begins the scene: it sets up the UI manager and pushes the main menu.
		static void BuildMenu()
		{
			GameObject uiRoot = UIRootWithCamera();
			GameObject background = Child("Background", uiRoot, typeof(UITexture), typeof(BackgroundGameObject));
			background.GetComponent<UITexture>().depth = -100;
			background.GetComponent<UITexture>().SetDimensions(1280, 720);
			GameObject tips = TipsManager();
			GameObject manager = Root("GameManager", typeof(GameManager));
			// SocializationManager sends the player's profile to the server when the menu starts.
			GameObject social = Root("SocializationManager", typeof(SocializationManager));
			Activate(uiRoot, tips, manager, social);
		}

		// Puzzle begins the scene: it sets up the UI manager, then cuts the chosen picture into pieces and lays them in the tray.
		// The field and the tray are under the UI root; the field is drawn through the game camera, which sees it as the UI camera
		// does until it is zoomed or moved, and carried pieces through the overlay camera, which follows it.
		static void BuildGame()
		{
			GameObject uiRoot = UIRootWithCamera();
			var locator = uiRoot.GetComponentInChildren<ServiceLocator>(true);
			locator.GameCamera = GameCamera("GameCamera", uiRoot, FieldLayer, -1f);
			locator.GameCamera.gameObject.AddComponent<UICamera>();
			locator.OverlayCamera = GameCamera("OverlayCamera", uiRoot, OverlayLayer, 1f);
			var scale = uiRoot.AddComponent<ScaleFactorBehaviour>();
			GameObject background = Child("Background", uiRoot, typeof(UITexture), typeof(BackgroundGameObject));
			background.GetComponent<UITexture>().depth = -100;
			background.GetComponent<UITexture>().SetDimensions(1280, 720);

			GameObject field = Child("Field", uiRoot, typeof(UIPanel));
			GameObject fieldArea = Child("FieldArea", field, typeof(UIWidget));
			fieldArea.GetComponent<UIWidget>().SetDimensions(1280, 520);
			fieldArea.transform.localPosition = new Vector3(0f, 100f, 0f);
			scale.widjet = fieldArea.GetComponent<UIWidget>();
			GameObject hint = Child("Hint", fieldArea, typeof(UITexture), typeof(BackgroundHint));
			hint.GetComponent<UITexture>().SetDimensions(1000, 500);
			GameObject containerField = Child("Pieces", field);
			// The board under the field: dragging it or the field area pans the camera, which stays within the board.
			GameObject board = Child("Board", field, typeof(UIWidget), typeof(BoxCollider2D));
			board.GetComponent<UIWidget>().SetDimensions(2560, 1440);
			board.GetComponent<UIWidget>().depth = -10;
			fieldArea.AddComponent<BoxCollider2D>();
			Layer(field, FieldLayer);
			GameObject containerOverlay = Child("Overlay", uiRoot, typeof(UIPanel));
			containerOverlay.GetComponent<UIPanel>().depth = 5;
			containerOverlay.layer = OverlayLayer;

			GameObject tray = Child("Tray", uiRoot, typeof(UIPanel), typeof(UIScrollView), typeof(TweenPosition));
			tray.transform.localPosition = new Vector3(0f, -260f, 0f);
			var trayPanel = tray.GetComponent<UIPanel>();
			trayPanel.depth = 3;
			trayPanel.clipping = UIDrawCall.Clipping.SoftClip;
			trayPanel.baseClipRegion = new Vector4(0f, 0f, 1280f, 200f);
			var trayTween = tray.GetComponent<TweenPosition>();
			trayTween.enabled = false;
			trayTween.from = tray.transform.localPosition;
			trayTween.to = tray.transform.localPosition + new Vector3(0f, -200f, 0f);
			GameObject trayGrid = Child("Grid", tray, typeof(UIGrid));
			// Pieces that the edge filter hides wait here, in a panel that is not seen.
			GameObject filtered = Child("Filtered", uiRoot, typeof(UIPanel));
			filtered.GetComponent<UIPanel>().alpha = 0f;
			// The tray's drop zone stays in place while the tray scrolls, and slides with it when the tray closes.
			GameObject scrollMask = Child("ScrollMask", uiRoot, typeof(UIWidget), typeof(BoxCollider2D), typeof(TweenPosition));
			scrollMask.GetComponent<UIWidget>().SetDimensions(1280, 200);
			scrollMask.transform.localPosition = tray.transform.localPosition;
			var maskTween = scrollMask.GetComponent<TweenPosition>();
			maskTween.enabled = false;
			maskTween.from = trayTween.from;
			maskTween.to = trayTween.to;
			// A piece dropped over the tray goes into its grid, as NGUI's drop containers re-parent it.
			foreach (GameObject drop in new[] { tray, scrollMask })
				drop.AddComponent<UIDragDropContainer>().reparentTarget = trayGrid.transform;

			GameObject toolbar = Child("Toolbar", uiRoot, typeof(UIPanel));
			toolbar.GetComponent<UIPanel>().depth = 4;
			GameObject btnMenu = Child("btnOpenGameMenu", toolbar, typeof(UISprite), typeof(BoxCollider2D));
			btnMenu.GetComponent<UISprite>().spriteName = "btn_game_menu";
			GameObject btnReduce = Child("btnReduce", toolbar, typeof(UISprite), typeof(BoxCollider2D), typeof(ReduceUIButton));
			btnReduce.GetComponent<UISprite>().spriteName = "btn_tray";
			var reduce = btnReduce.GetComponent<ReduceUIButton>();
			reduce.tweens = new System.Collections.Generic.List<UITweener> { trayTween, maskTween };
			reduce.scrollMaskCollider = scrollMask.GetComponent<BoxCollider2D>();
			// The power-ups slide up from below the screen's right edge into a clipped column when their button is tapped.
			GameObject powerUpsPanel = Child("PowerUps", uiRoot, typeof(UIPanel));
			powerUpsPanel.GetComponent<UIPanel>().depth = 4;
			powerUpsPanel.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
			powerUpsPanel.GetComponent<UIPanel>().baseClipRegion = new Vector4(560f, 0f, 160f, 720f);
			GameObject powerUps = Child("PowerUpTray", powerUpsPanel, typeof(PowerUpTray), typeof(TweenPosition));
			powerUps.transform.localPosition = new Vector3(560f, -700f, 0f);
			reduce.powerUpsTween = powerUps.GetComponent<TweenPosition>();
			powerUps.GetComponent<TweenPosition>().enabled = false;
			string[] powerUpNames = { "Magnet", "AimedMagnet", "AimedSuperMagnet" };
			for (int i = 0; i < powerUpNames.Length; i++)
			{
				GameObject powerUp = Child(powerUpNames[i], powerUps, typeof(UISprite));
				powerUp.GetComponent<UISprite>().spriteName = "powerup_" + powerUpNames[i];
				powerUp.transform.localPosition = new Vector3(0f, -87f - 174f * i, 0f);
			}
			GameObject btnPowerUp = Child("btnPowerUp", toolbar, typeof(UISprite), typeof(BoxCollider2D));
			btnPowerUp.GetComponent<UISprite>().spriteName = "btn_power_ups";
			btnPowerUp.transform.localPosition = new Vector3(560f, -300f, 0f);
			Serialized(powerUps.GetComponent<PowerUpTray>(), "btnPowerUp", btnPowerUp);
			GameObject progress = Child("Progress", toolbar, typeof(ProgressReporterBehaviour));
			GameObject progressBar = Child("ProgressBar", progress, typeof(UIProgressBar));
			Child("Foreground", progressBar, typeof(UISprite)).GetComponent<UISprite>().spriteName = "progress_bar";
			progress.GetComponent<ProgressReporterBehaviour>().progressBar = progressBar.GetComponent<UIProgressBar>();
			// The game's time and how much of the picture is placed, as the scene's toolbar shows them.
			Child("GameTimer", toolbar, typeof(UILabel), typeof(GameTimerUpdater));
			GameObject placed = Child("GameProgress/ProgressBar", toolbar, typeof(UIProgressBar));
			Serialized(placed.GetComponent<UIProgressBar>(), "mFG", Child("Foreground", placed, typeof(UISprite)).GetComponent<UISprite>());
			placed.GetComponent<UIProgressBar>().value = 0f;
			placed.transform.parent.gameObject.AddComponent<GameProgressUpdater>();

			GameObject assemble = Child("AssemblePage", uiRoot, typeof(AssemblePageUIManager));
			GameObject preview = Child("BehaviorShowPreview/SizePrevWin", assemble, typeof(SizePreviewWindow));
			preview.GetComponent<SizePreviewWindow>().hintImage = hint.GetComponent<BackgroundHint>();
			// The preview starts closed: its window and close button unseen, not draggable until it is opened.
			Child("DraggedGameObject", preview, typeof(UIWidget), typeof(UIDragObject)).GetComponent<UIDragObject>().enabled = false;
			UISprite previewClose = Child("btnClose", preview, typeof(UISprite), typeof(UIButtonColor)).GetComponent<UISprite>();
			previewClose.spriteName = "btn_close";
			previewClose.alpha = 0f;
			Child("BehaviorShowPreview", assemble, typeof(ShowPreview)).GetComponent<ShowPreview>().btnClose = previewClose.gameObject;
			Child("SliderChangeSize", preview, typeof(UISlider), typeof(UIButton));
			Child("WindowChange", preview, typeof(UITexture)).GetComponent<UITexture>().alpha = 0f;
			GameObject bubble = Child("Bubble", assemble, typeof(Tips.BubbleTip.BubbleTip), typeof(TweenAlpha), typeof(TweenPosition), typeof(TweenScale));
			var bubbleTip = bubble.GetComponent<Tips.BubbleTip.BubbleTip>();
			Serialized(bubbleTip, "labelMessage", Child("Label", bubble, typeof(UILabel)).GetComponent<UILabel>());
			foreach (UITweener tween in bubble.GetComponents<UITweener>())
			{
				tween.enabled = false;
				Serialized(bubbleTip, tween is TweenAlpha ? "tweenAlpha" : tween is TweenPosition ? "tweenPosition" : "tweenScale", tween);
			}
			GameObject lockField = Child("btnLockField", assemble, typeof(UIToggle), typeof(UISprite), typeof(BoxCollider2D));
			lockField.GetComponent<UISprite>().spriteName = "btn_lock_field";
			var assemblePage = assemble.GetComponent<AssemblePageUIManager>();
			assemblePage.btnLockField = lockField.GetComponent<UIToggle>();
			assemblePage.lockedFieldLabel = Child("Label", lockField, typeof(UILabel)).GetComponent<UILabel>();
			assemblePage.lockedIcon = Child("lockedIcon", lockField, typeof(UISprite));
			assemblePage.lockedIcon.GetComponent<UISprite>().spriteName = "icon_locked";
			assemblePage.unlockedIcon = Child("unlockedIcon", lockField, typeof(UISprite));
			assemblePage.unlockedIcon.GetComponent<UISprite>().spriteName = "icon_unlocked";
			GameObject share = Child("NativeWatermarkShare", assemble, typeof(NativeShare));
			Serialized(share.GetComponent<NativeShare>(), "imgWidget", fieldArea.GetComponent<UIWidget>());
			GameObject watermark = Child("watermark", share, typeof(UISprite));
			watermark.GetComponent<UISprite>().spriteName = "watermark";
			watermark.SetActive(false);
			Serialized(share.GetComponent<NativeShare>(), "watermark", watermark);
			assemblePage.NativeWatermarkShare = share.GetComponent<NativeShare>();

			// The side controls come before the camera controller, which hides them on a small field.
			// The zoom slider on the left (a vertical slider whose foreground fills up), the trackball's touch area on the right.
			GameObject zoomSlider = HideableControl("ZoomSlider", uiRoot, typeof(Game.UI.GameControls.ZoomSlider));
			zoomSlider.transform.localPosition = new Vector3(-580f, 100f, 0f);
			GameObject slider = Child("Slider", zoomSlider, typeof(UISlider), typeof(UISprite), typeof(BoxCollider2D));
			slider.GetComponent<UISprite>().SetDimensions(40, 300);
			UISprite sliderFill = Child("Foreground", slider, typeof(UISprite)).GetComponent<UISprite>();
			sliderFill.spriteName = "zoom_slider";
			sliderFill.SetDimensions(40, 300);
			Serialized(slider.GetComponent<UISlider>(), "mFG", sliderFill);
			Serialized(slider.GetComponent<UISlider>(), "mFill", UIProgressBar.FillDirection.BottomToTop);
			Serialized(zoomSlider.GetComponent<Game.UI.GameControls.ZoomSlider>(), "_slider", slider.GetComponent<UISlider>());
			GameObject trackball = HideableControl("Trackball", uiRoot, typeof(Game.UI.GameControls.Trackball3D));
			trackball.transform.localPosition = new Vector3(560f, 100f, 0f);
			GameObject trackballArea = Child("dragged", trackball, typeof(UISprite), typeof(BoxCollider2D));
			trackballArea.GetComponent<UISprite>().spriteName = "trackball";
			trackball.GetComponent<Game.UI.GameControls.Trackball3D>().dragged = trackballArea;
			GameObject controls = Child("GameControls", uiRoot, typeof(Game.UI.GameControls.HideableControls.HideableControlsManager), typeof(Game.UI.GameControls.CameraControlTouchNGUI), typeof(Game.UI.GameControls.DraggableField), typeof(Game.UI.GameControls.GameCameraController));
			var cameraController = controls.GetComponent<Game.UI.GameControls.GameCameraController>();
			Serialized(cameraController, "zoomSlider", zoomSlider.GetComponent<Game.UI.GameControls.ZoomSlider>());
			Serialized(cameraController, "trackball3D", trackball.GetComponent<Game.UI.GameControls.Trackball3D>());
			var draggableField = controls.GetComponent<Game.UI.GameControls.DraggableField>();
			Serialized(cameraController, "_draggableField", draggableField);
			Serialized(draggableField, "bigBg", board);
			Serialized(draggableField, "smallBg", fieldArea);
			cameraController.cameraTouch = controls.GetComponent<Game.UI.GameControls.CameraControlTouchNGUI>();
			cameraController.CameraRestrictionsWidget = board.GetComponent<UIWidget>();

			GameObject puzzleObject = Root("Puzzle", typeof(Puzzle), typeof(PiecesFilter));
			var puzzle = puzzleObject.GetComponent<Puzzle>();
			puzzle.scrollMask = scrollMask.GetComponent<UIWidget>();
			puzzle.containerFieldPanel = fieldArea.transform;
			puzzle.containerField = containerField.transform;
			puzzle.containerOverlay = containerOverlay.transform;
			puzzle.scrollerScrollView = tray.GetComponent<UIScrollView>();
			puzzle.scrollerGrid = trayGrid.GetComponent<UIGrid>();
			puzzle.containerScroller = trayGrid.transform;
			puzzle.containerFilter = filtered.transform;
			puzzle.piecesFilter = puzzleObject.GetComponent<PiecesFilter>();
			puzzle.GameCameraController = cameraController;
			puzzle.Toolbar = toolbar;
			puzzle.FieldPanel = field.GetComponent<UIPanel>();
			puzzle.powerUpTray = powerUps.GetComponent<PowerUpTray>();
			puzzle.btnOpenGameMenu = btnMenu;
			puzzle.btnReduce = reduce;
			puzzle.hint = hint.GetComponent<BackgroundHint>();
			puzzle.progress = progress.GetComponent<ProgressReporterBehaviour>();
			Activate(uiRoot, puzzleObject);
		}

		// A game control that slides aside: its button (whose first child is the arrow), the widget it is swiped on, and its tween.
		static GameObject HideableControl(string name, GameObject parent, Type control)
		{
			GameObject go = Child(name, parent, control, typeof(Game.UI.GameControls.HideableControls.HideableControl), typeof(TweenPosition));
			go.GetComponent<TweenPosition>().enabled = false;
			UISprite arrow = Child("_buttonColor/Arrow", go, typeof(UISprite)).GetComponent<UISprite>();
			arrow.spriteName = "arrow_controls";
			Serialized(go.GetComponent<Game.UI.GameControls.HideableControls.HideableControl>(), "_spriteArrow", arrow);
			go.transform.Find("_buttonColor").gameObject.AddComponent<Game.UI.GameControls.HideableControls.AnimControls>();
			Child("_swipeWidget", go, typeof(UIWidget), typeof(UpdateZoomControlsTweenPosition));
			return go;
		}

		// A camera that sees only the layer, drawn after the cameras of lower depth.
		static Camera GameCamera(string name, GameObject uiRoot, int layer, float depth)
		{
			Camera camera = Child(name, uiRoot, typeof(Camera)).GetComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			camera.cullingMask = 1 << layer;
			camera.depth = depth;
			return camera;
		}

		// Puts the object and its children on the layer.
		static void Layer(GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform child in go.transform)
				Layer(child.gameObject, layer);
		}

		static GameObject UIRootWithCamera()
		{
			GameObject root = Root("UI Root", typeof(UIRoot), typeof(UIPanel));
			GameObject cameraObject = Child("Camera", root, typeof(Camera), typeof(UICamera));
			Camera camera = cameraObject.GetComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			camera.cullingMask = ~(1 << FieldLayer | 1 << OverlayLayer);
			cameraObject.AddComponent<ServiceLocator>().root = root;
			return root;
		}

		static GameObject TipsManager()
		{
			GameObject go = Root("LoadingTipsManager", typeof(LoadingTipsManager));
			go.GetComponent<LoadingTipsManager>().tipsFile = Resources.Load<TextAsset>("Texts/LoadingTips");
			return go;
		}

		// A scene root, inactive until the scene is complete, so that it awakes with its fields set.
		static GameObject Root(string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		// A child (or a path of children, made where missing) with the given components.
		static GameObject Child(string path, GameObject parent, params Type[] components)
		{
			GameObject go = parent;
			foreach (string name in path.Split('/'))
			{
				Transform found = go.transform.Find(name);
				if (found == null)
				{
					found = new GameObject(name).transform;
					found.SetParent(go.transform, false);
				}
				go = found.gameObject;
			}
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		// Sets a serialized private field, as the scene's saved values do.
		static void Serialized(Component component, string field, object value)
		{
			component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(component, value);
		}

		static GameObject Instantiate(string prefab, GameObject parent)
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>(prefab), parent.transform);
			go.name = go.name.Replace("(Clone)", "");
			return go;
		}

		// Fills the references the scene leaves empty, then wakes the roots in the given order.
		static void Activate(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
				PrefabDescription.Fill(root);
			foreach (GameObject root in roots)
				root.SetActive(true);
		}
	}
}
