// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdRequest (not available here).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }
}
