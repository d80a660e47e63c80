namespace GoogleMobileAds.Common
{
	/// <summary>
	/// An interface representing a callback listener that aggregates all callbacks on the AdListener<br/>
	/// and IAppEventListener from the Mobile Ads SDK.
	/// </summary>
	internal interface IAdListener
	{
		/// <summary>
		/// Callback for an ad being successfully loaded.
		/// </summary>
		void FireAdLoaded();

		/// <summary>
		/// Callback for when an ad fails to load.
		/// </summary>
		/// <param name="message">The error message describing why the ad failed to load.</param>
		void FireAdFailedToLoad(string message);

		/// <summary>
		/// Callback for when an ad opens an overlay that covers the screen.
		/// </summary>
		void FireAdOpened();

		/// <summary>
		/// Callback for when an ad is about to close.
		/// </summary>
		void FireAdClosing();

		/// <summary>
		/// Callback for when an ad closed an overlay.
		/// </summary>
		void FireAdClosed();

		/// <summary>
		/// Callback for when the user is about to leave your application.
		/// </summary>
		void FireAdLeftApplication();
	}
}
