// Stand-in for the Appodeal ad SDK (not the SDK): no network and no ads. It keeps the listeners, logs
// each call and raises the shown callbacks for the ad types asked.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		// Ad type bits as the callers pass them: 16 is the banner; 129 is the full-screen ad.
		private const int INTERSTITIAL = 1;
		private const int BANNER = 16;
		private const int NON_SKIPPABLE_VIDEO = 128;

		private static IBannerAdListener s_BannerListener;
		private static IInterstitialAdListener s_InterstitialListener;
		private static INonSkippableVideoAdListener s_NonSkippableVideoListener;

		public static void setBannerCallbacks(IBannerAdListener listener)
		{
			s_BannerListener = listener;
		}

		public static void setInterstitialCallbacks(IInterstitialAdListener listener)
		{
			s_InterstitialListener = listener;
		}

		public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
		{
			s_NonSkippableVideoListener = listener;
		}

		public static void initialize(string appKey, int adTypes)
		{
			Debug.LogFormat("Appodeal.initialize({0})", adTypes);
		}

		public static void show(int adTypes)
		{
			Debug.LogFormat("Appodeal.show({0})", adTypes);
			if((adTypes & BANNER) != 0 && s_BannerListener != null)
			{
				s_BannerListener.onBannerShown();
			}
			if((adTypes & INTERSTITIAL) != 0 && s_InterstitialListener != null)
			{
				s_InterstitialListener.onInterstitialShown();
			}
			if((adTypes & NON_SKIPPABLE_VIDEO) != 0 && s_NonSkippableVideoListener != null)
			{
				s_NonSkippableVideoListener.onNonSkippableVideoShown();
			}
		}

		public static void hide(int adTypes)
		{
			Debug.LogFormat("Appodeal.hide({0})", adTypes);
		}
	}
}
