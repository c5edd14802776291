// Stand-in for the AdMob Android plug-in: no ad network is reached, so a request gets no ad unless a test's own call fills it.
using System;

public static class AdMobAndroid
{
	static bool mFillNextRequest;
	static bool mReady;

	/// <summary>Test-only: the next requestInterstital loads an ad. Nothing in the game calls this.</summary>
	public static void FillNextRequest()
	{
		mFillNextRequest = true;
	}

	public static void requestInterstital(string adUnitId)
	{
		mReady = mFillNextRequest;
		mFillNextRequest = false;
		if (mReady)
			PluginRelay.Post(AdMobAndroidManager.RaiseInterstitialReceivedAd);
		else
			PluginRelay.Post(() => AdMobAndroidManager.RaiseInterstitialFailedToReceiveAd("No fill"));
	}

	public static bool isInterstitalReady()
	{
		return mReady;
	}

	/// <summary>The loaded ad covers the screen; there is no player here to close it.</summary>
	public static void displayInterstital()
	{
		mReady = false;
	}

	public static void destroyBanner()
	{
	}
}

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
	public static event Action interstitialPresentingScreenEvent;
	public static event Action interstitialDismissingScreenEvent;

	internal static void RaiseInterstitialReceivedAd() { if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent(); }
	internal static void RaiseInterstitialFailedToReceiveAd(string error) { if (interstitialFailedToReceiveAdEvent != null) interstitialFailedToReceiveAdEvent(error); }
}
