/*
 * Holds the store screen's references: Init finds the two builders among the children and the
 * toggles on the two tab buttons, and UpdateAnchor re-anchors the faded widget on smartphones.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using DLC;

namespace Game.UI
{
	public class StoreView : ViewBase
	{
		[HideInInspector]
		public StorePackageBuilder	packageBuilder;
		[HideInInspector]
		public SocialPictureBuilder socialPackageBuilder;

		public GameObject btnBack;
		public GameObject overlay;
		public GameObject btnCoinsStore;
		public TweenAlpha viewTweenAlpha;

		public GameObject arrows;
		public GameObject buttonHolder;

		public UIWidget SocialHolder;
		public UIWidget StoreHolder;

		public GameObject btnStorePackages;
		[HideInInspector]
		public UIToggle toggleStore;

		public GameObject btnSocialPackages;
		[HideInInspector]
		public UIToggle toggleSocial;

		public void Init()
		{
			packageBuilder = GetComponentInChildren<StorePackageBuilder>();
			socialPackageBuilder = GetComponentInChildren<SocialPictureBuilder>();
			toggleStore = btnStorePackages.GetComponent<UIToggle>();
			toggleSocial = btnSocialPackages.GetComponent<UIToggle>();
		}

		public void UpdateAnchor()
		{
			if(ScreenSizeHelper.isSmartphone())
			{
				UIWidget widget = viewTweenAlpha.GetComponent<UIWidget>();

				// The top edge follows the parent's top (relative 1) and the bottom its bottom
				// (relative 0), both with no offset, so the widget fills the height.
				widget.topAnchor.Set(1f, 0f);
				widget.bottomAnchor.Set(0f, 0f);

				widget.ResetAnchors();
				widget.ResetAnchors();

				widget.UpdateAnchors();
			}
		}
	}

}
