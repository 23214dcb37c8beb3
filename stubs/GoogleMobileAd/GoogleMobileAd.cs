// Stand-in for the Google Mobile Ads plug-in: there is no ad server or screen, so the banner and the
// interstitial print what a phone would show.
using UnityEngine;

public class GoogleMobileAdBanner
{
	public bool IsVisible;

	public void Show()
	{
		IsVisible = true;
		Debug.Log("ad banner: shown");
	}

	public void Hide()
	{
		IsVisible = false;
		Debug.Log("ad banner: hidden");
	}
}

public static class GoogleMobileAd
{
	public static GoogleMobileAdBanner CreateAdBanner()
	{
		Debug.Log("ad banner: created");
		return new GoogleMobileAdBanner();
	}

	public static void ShowInterstitialAd() { Debug.Log("ad interstitial: shown"); }
}
