/*
 * Holds the inspector references for the downloading packages screen: back button, count and name
 * labels, progress bar, cover item, overlay and fade tween.
 */
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
	public class DownloadingPackagesView : Assets.Scripts.Shared.Engine.UI.ViewBase
	{
        public GameObject btnBack;

        public UILabel labelCountDowloaded;
		public UILabel labelNameBundle;
        public UILabel labelNameAndCountPackages;

        public UIProgressBar progresBar;
        public CoverDownloadingPackagesItem coverLoader;

        public GameObject btnOverlay;
        public TweenAlpha viewTweenAlpha;
	}
}
