namespace GoogleMobileAds.Api
{
	// Represents a position where an ad should appear.
	public enum AdPosition
	{
		/// <summary>
		/// Top and Bottom give only a vertical edge; the other four name a corner.
		/// </summary>
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
