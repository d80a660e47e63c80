// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdSize (not available here).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height) { Width = width; Height = height; }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}
