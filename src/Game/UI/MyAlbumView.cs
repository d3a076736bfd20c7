/*
 * Holds the album screen's fade tween, overlay, menu buttons and feature items as fields assigned
 * in the inspector. It has no behaviour of its own: MyAlbumViewController reads these fields to
 * wire clicks, run the fade and initialise the picture items.
 */
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.Controls;
using UnityEngine;

namespace Game.UI
{
	public class MyAlbumView : ViewBase
	{
		[Header("View")]
		public TweenAlpha viewTweenAlpha;
		[Header("View buttons")]		
		public GameObject overlay;

		[Header("Main menu buttons")]		
		public ClickableControl btnGallery;
		public ClickableControl btnSettings;
		public ClickableControl btnDailyGift;
		public ClickableControl btnAchievement;

		[Header("Transition buttons")]
		public ClickableControl fieldStoreCoins;
		public MenuControls.PiggyBankButtonControl btnPiggyBank;
		public MenuControls.CommunityButtonControl btnCommunity;

        public GameObject btnSpecialEvent;

        public PictureSetBuilder.MyAlbumIotdPackageItem btnIotd;
		public IOTDTimerControl iotdTimerControl;
        public GameObject btnMyPictureSets;
        public FeatureImageItem btnFeaturePicture;
	}
}
