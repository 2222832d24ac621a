/*
 * Wraps the Appodeal ads SDK. At app init it registers itself as the listener for banner,
 * interstitial and non-skippable video events, then initializes the SDK with the Google Play key
 * and a fixed ad-type value. Banners are shown and hidden on request. Full-screen ads are
 * throttled by a timer that runs on unscaled time, so at most one is shown per 300 seconds and
 * none before the first 300 have passed. The listener callbacks only write log lines.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AppodealController : AppComponent, IBannerAdListener, IInterstitialAdListener, INonSkippableVideoAdListener, ISkippableVideoAdListener
{
	public string m_AppleAppStoreAppKey;
	public string m_GooglePlayAppKey;
	public string m_AmazonAppStoreAppKey;
	
	private string m_AppKey;
	
	/// <summary>
	/// Seconds since the last full-screen ad, or since the component started; it uses unscaled
	/// time, so changing Time.timeScale does not slow it.
	/// </summary>
	private float m_Timer;

	public override void OnAppInit()
	{
		Debug.Log ("AppodealController Init");
		
		m_AppKey = m_GooglePlayAppKey;

		Appodeal.setBannerCallbacks (this);
		Appodeal.setInterstitialCallbacks (this);
		Appodeal.setNonSkippableVideoCallbacks (this);
		Appodeal.initialize(m_AppKey, 133);
	}

	public void ShowFullScreenAd()
	{
        Debug.Log("ShowFullScreenAd");
        // Calls made before 300 seconds have passed do nothing and leave the timer running; for
        // example, a call at 120 s is dropped, while a call at 310 s shows the ad and restarts the
        // count from 0.
        if (m_Timer >= 300)
		{
			m_Timer = 0f;
			Appodeal.show (129);
		}
	}

	public void ShowBanner()
	{
		Debug.Log ("ShowBanner");
		Appodeal.show (16);
	}

	public void HideBanner()
	{
		Debug.Log ("HideBanner");
		Appodeal.hide (16);
    }

    private void Update()
	{
		m_Timer += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// SDK listener callbacks; each one only writes a log line.
	/// </summary>
	public void onBannerLoaded () {
		Debug.Log("banner loaded");
    }
    public void onBannerFailedToLoad () {
		Debug.Log("banner failed");
    }
    public void onBannerShown () {
		Debug.Log("banner opened");
    }
    public void onBannerClicked () {
		Debug.Log("banner clicked");
	}

	public void onInterstitialLoaded () {
		Debug.Log("Interstitial loaded");
    }
    public void onInterstitialFailedToLoad () {
		Debug.Log("Interstitial failed");
    }
    public void onInterstitialShown () {
		Debug.Log("Interstitial opened");
    }
    public void onInterstitialClosed () {
		Debug.Log("Interstitial closed");
    }
    public void onInterstitialClicked () {
		Debug.Log("Interstitial clicked");
    }

	public void onNonSkippableVideoLoaded () {
		Debug.Log("Non skippable video loaded");
    }
    public void onNonSkippableVideoFailedToLoad () {
		Debug.Log("Non skippable video failed");
    }
    public void onNonSkippableVideoShown () {
		Debug.Log("Non skippable video opened");
    }
    public void onNonSkippableVideoClosed () {
		Debug.Log("Non skippable video closed");
    }
    public void onNonSkippableVideoFinished () {
		Debug.Log("Non skippable video finished");
	}

	public void onSkippableVideoLoaded () {
		Debug.Log("Skippable video loaded");
	}
	public void onSkippableVideoFailedToLoad () {
		Debug.Log("Skippable video failed");
	}
	public void onSkippableVideoShown () {
		Debug.Log("Skippable video opened");
	}
	public void onSkippableVideoClosed () {
		Debug.Log("Skippable video closed");
	}
	public void onSkippableVideoFinished () {
		Debug.Log("Skippable video finished");
	}
}
