// Stand-ins for the ad services, which are not rebuilt: Unity Ads (UnityEngine.Advertisements),
// AdMob (GoogleMobileAds.Api) and Heyzap. They show nothing but say what a person would see.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public delegate void UnityAdsDelegate();

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Whether a video is ready, and how a shown one ends; a test may set others.</summary>
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady(string placementId) => ready;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine($"video ad {placementId}: {result}");
			options.resultCallback(result);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public enum AdPosition { TopLeft }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		AdRequest request;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { this.request = request; }

		public void Show()
		{
			if (request != null)
				Console.WriteLine("banner shown");
		}

		public void Hide() => Console.WriteLine("banner hidden");
	}
}

namespace Heyzap
{
	public static class HeyzapAds
	{
		internal static bool started;
		public static void Start(string publisherId, int options) { started = true; }
	}

	public static class HZInterstitialAd
	{
		public static void Show()
		{
			if (HeyzapAds.started)
				Console.WriteLine("interstitial ad shown");
		}
	}
}
