namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;

	/// <summary>
	/// An interface representing a client to the Google Mobile Ads Unity plugin.
	/// </summary>
	internal interface IGoogleMobileAdsInterstitialClient
	{
		void CreateInterstitialAd(string adUnitId);

		void LoadAd(AdRequest request);

		/// <summary>
		/// Load state is reported separately, so ShowInterstitial can be gated on it.
		/// </summary>
		bool IsLoaded();

		void ShowInterstitial();

		void DestroyInterstitial();
	}
}
