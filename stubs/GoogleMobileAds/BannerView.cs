// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.BannerView (not available here): a banner that
// records that it was loaded or destroyed; nothing is shown. It takes src's AdPosition, so it builds
// in the game's assembly.
namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Position = position;
        }

        public string AdUnitId { get; private set; }
        public AdPosition Position { get; private set; }
        public bool Loaded { get; private set; }
        public bool Destroyed { get; private set; }

        public void LoadAd(AdRequest request) { Loaded = true; }
        public void Destroy() { Destroyed = true; }
    }
}
