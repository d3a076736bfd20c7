// Stand-in for the ad plugins (AdsManager, Banners, AdsTimerControl): no ad is loaded or shown and the no-ads purchase is not bought.
using System;
using UnityEngine;

namespace Ads
{
	public static class Banners
	{
		public enum BannerPosition
		{
			Bottom
		}
	}

	public static class AdsManager
	{
		public static bool isNoAdsPurchased
		{
			get { return false; }
		}

		public static bool IsOnlyNoAdsPurchased
		{
			get { return false; }
		}

		public static bool IsMyImages
		{
			get { return false; }
		}

		public static void ShowAdMobBanner(Banners.BannerPosition position)
		{
		}

		public static void HideBanner()
		{
		}

		public static void DisposeBanners()
		{
		}

		public static void RequestInterstital()
		{
		}

		public static bool IsFullscreenLoaded()
		{
			return false;
		}

		public static void ShowInterstitial(Action onClosed = null)
		{
			if (onClosed != null)
			{
				onClosed();
			}
		}

		public static bool IsRewardedVideoLoaded()
		{
			return false;
		}

		public static void ShowRewardedVideo(Action<bool> onFinished)
		{
			onFinished(false);
		}
	}
}

public class AdsTimerControl : MonoBehaviour
{
}
