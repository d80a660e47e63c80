namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;

	/// <summary>
	/// An interface representing a client to the Google Mobile Ads Unity plugin.
	/// </summary>
	internal interface IGoogleMobileAdsBannerClient
	{
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		/// <summary>
		/// Takes the same AdRequest type as the interstitial client's LoadAd.
		/// </summary>
		void LoadAd(AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}
}
