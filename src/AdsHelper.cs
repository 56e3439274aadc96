/*
 * Wraps three ad services behind one component: an AdMob banner created and loaded in Awake,
 * Heyzap interstitials, and Unity Ads rewarded video whose outcome is reported through
 * OnVideoAdFinished. When DEBUG_MODE is set, Awake skips all setup and the banner methods return
 * early, so they never touch a banner that was not created.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using Heyzap;

public class AdsHelper : MonoBehaviour {

    /// <summary>
    /// Service-neutral result handed to OnVideoAdFinished listeners.
    /// </summary>
    public enum VideoAdReturnValue {Failed, Success, Skipped};

	private UnityAdsDelegate m_unityAdsDelegate;   
    private BannerView m_admobBannerView;
	public AdPosition AdMobBannerPosition = AdPosition.TopLeft;

	public string AdMobGameIDiOS = "YOUR_ADMOB_IOS_AD_UNIT_ID";
	public string AdMobGameIDAndroid = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
	public string UnityAdsID = "YOUR_UNITY_ADS_GAME_ID";
	public string HeyzapId = "YOUR_HEYZAP_PUBLISHER_ID";
	public string VungleIDiOS = "test_vungle_ios";
	public string VungleIDAndroid = "test_vungle_android";
	public string VungleIDWin = "test_vungle_win";
	public bool DEBUG_MODE;

	public event Action<VideoAdReturnValue> OnVideoAdFinished;

    public void Awake()
    {
		if(DEBUG_MODE)
			return;


        // The banner is built from AdMobGameIDAndroid with a smart banner size at
        // AdMobBannerPosition. It starts loading at once, and ShowAdMobBanner and HideAdMobBanner
        // then control whether it is visible.
        m_admobBannerView = new BannerView(AdMobGameIDAndroid, AdSize.SmartBanner, AdMobBannerPosition);
        AdRequest request = new AdRequest.Builder().Build();
        m_admobBannerView.LoadAd(request);
		
		HeyzapAds.Start(HeyzapId,0);
    }

    public void OnApplicationPause(bool pause)
    {
       
    }

    // -----
    // BANNER

    public void ShowAdMobBanner()
    {
		if(DEBUG_MODE)
			return;
        m_admobBannerView.Show();
    }

    public void HideAdMobBanner()
    {
		if(DEBUG_MODE)
			return;
        m_admobBannerView.Hide();
    }

    public void ShowInterstitial()
    {
        HZInterstitialAd.Show();
	}

    // -----
    // VIDEO

    public bool CanShowVideoAd()
    {
		return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowVideoAd()
    {
		// If the "rewardedVideo" placement is not ready, nothing is shown and OnVideoAdFinished is
		// not raised, so callers check CanShowVideoAd first.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions {resultCallback = HandleShowVideoAdResult};
			Advertisement.Show("rewardedVideo", options);
		}
	}

	/// <summary>
	/// Maps each Unity Ads ShowResult to the matching VideoAdReturnValue and raises
	/// OnVideoAdFinished with it.
	/// </summary>
	private void HandleShowVideoAdResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			OnVideoAdFinished (VideoAdReturnValue.Success);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
            OnVideoAdFinished(VideoAdReturnValue.Skipped);
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			OnVideoAdFinished (VideoAdReturnValue.Failed);
			break;
		}
	
	}
}
