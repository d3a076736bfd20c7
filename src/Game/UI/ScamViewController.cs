/*
 * Shows the applications from Content.Instance.ApplicationSections whose packages are not
 * installed, ordered by Priority, and reveals them only after each entry reports its texture
 * loaded. The constructor instantiates the prefab with the texture container hidden at alpha 0 and
 * builds the list. OnViewCreation then creates one ApplicationTextureField per entry, each
 * reporting back to onTexturesLoaded, while a loading overlay is shown. The close button, the
 * overlay and the back key all pop the view directly, with no fade.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Scam;
using DLC.Localization;
using UnityEngine;

namespace Game.UI
{
	public class ScamViewController : ViewControllerBase
	{
		private int texturesLoadedCount = 0;
		List<ApplicationInfo> _applicationsList = new List<ApplicationInfo>();
		List<ApplicationTextureField> _applicationTextureFields = new List<ApplicationTextureField>();
		private ScamView _scamView;

		public ScamViewController() : base(typeof(ScamViewController))
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SCAM_VIEW));
			_scamView = viewObject.GetComponent<ScamView>();
			_scamView.TexturesStorage.alpha = 0;
			MarkViewAsQuickPopped();

			fillApplicationList();
		}

		private void fillApplicationList()
		{
			foreach (ApplicationInfo info in Content.Instance.ApplicationSections.Values)
			{
				if (!PackageWatcher.IsAppInstalled(info.PackageName))
				{
					_applicationsList.Add(info);
				}
			}

			// Lower Priority values come first.
			_applicationsList = _applicationsList.OrderBy(item => item.Priority).ToList();
		}

		public override void OnViewConstructed()
        {
			base.OnViewConstructed();

			StandardPopUp.ShowLoadingOverlay();
		}

		public override void OnViewCreation()
		{
			base.OnViewCreation();
			loadTextures();
		}

		private void loadTextures()
		{
			// An empty list creates no field that could report completion, so the completion step
			// is run once by hand.
			if (_applicationsList.Count == 0)
			{
				onTexturesLoaded();
			}

			foreach (ApplicationInfo info in _applicationsList)
			{
				ApplicationTextureField field = NGUITools.AddChild(_scamView.TexturesStorage.gameObject, _scamView.TexturePrefab).GetComponent<ApplicationTextureField>();
				field.Init(info, onTexturesLoaded);
				field.UpdateNguiAnchors(_scamView.TexturesStorage.transform);
			}
		}

		private void onTexturesLoaded()
		{
			texturesLoadedCount++;

			// Counts the callbacks; with three entries, the third call reveals the textures. With
			// an empty list, the manual call makes the count 1, which also passes. Later calls
			// pass again, and CancelInvoke keeps only one reveal pending.
			if(texturesLoadedCount >= _applicationsList.Count)
            {
				_scamView.CancelInvoke();
				// The reveal is delayed by half a second through Unity's string-based Invoke on
				// the view.
				_scamView.Invoke("setTexturesStorageVisble", 0.5f);
            }
		}

		public override void PrepareViewBeforeShow()
		{
			UIEventListener.Get(_scamView.btnclose).onClick = OnCloseBtnClicked;
			UIEventListener.Get(_scamView.overlay).onClick = OnCloseBtnClicked;
		}

		public override void PrepareViewBeforeHide()
		{
			UIEventListener.Get(_scamView.btnclose).onClick = null;
			UIEventListener.Get(_scamView.overlay).onClick = null;
		}

		private void closeView()
		{
			NavigationController.PopViewController();
		}

		private void OnCloseBtnClicked(GameObject go)
		{
			closeView();
		}

		public override void HandleBackAction()
		{
			closeView();
		}
	}
}
