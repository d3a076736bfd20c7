/*
 * Holds the inspector references for the package preview screen: navigation and buy buttons,
 * labels, scroll view, tile builder and downloader, plus two alternative buy-button layouts. Its
 * only behaviour is re-anchoring on smartphones.
 */
using DLC;
using UnityEngine;

namespace Game.UI
{
	public class PreviewPackageView : MonoBehaviour
	{
		private bool TextureLoaded;

		public UITexture BlurTexture;
		public GameObject btnBack;
		public GameObject overlay;
		public GameObject btnDownload;
		public GameObject btnCoinsStore;
		public UILabel labelPackageName;
        public UILabel labelPackageNameAndCount;
		public UIScrollView scrollView;
		public PreviewBuilder builder;
		public DownloadPreviewedPackage packageDownloader;
		public TweenAlpha viewTweenAlpha;
        public UILabel labelOffer;
	    public BuyPackageButton btnBuyPackage;
        
        [Header("Button Buy Sale")] 
        public GameObject btnBuySaleContainer;
        public UILabel labelSale;
        public UILabel labelCountPics;
        public UILabel labelCost;        
        
        [Header("Button Buy Default")] 
        public GameObject btnBuyDefaultContainer;
        public UILabel labelSaleDefault;
        public UILabel labelCostDefault;

        public GameObject FreeOfferLabel;
        public GameObject ExclusiveOfferLabel;

        /// <summary>
        /// Only on smartphones, sets the root widget's top anchor to relative 1 and its bottom
        /// anchor to relative 0, both with offset 0, so it spans the full height of its anchor
        /// target. It then recomputes the anchors; other screen sizes keep the prefab's anchors.
        /// </summary>
        public void UpdateAnchor() {
            if (ScreenSizeHelper.isSmartphone()) {
                UIWidget rootWidget = viewTweenAlpha.GetComponent<UIWidget>();
                rootWidget.topAnchor.Set( 1f, 0f);
                rootWidget.bottomAnchor.Set( 0f, 0f );
                rootWidget.ResetAnchors();
                rootWidget.ResetAnchors();
                rootWidget.UpdateAnchors();
            }
        }
	}
}
