namespace GoogleMobileAds.Api
{
	// Represents an AdMob users' gender
	public enum Gender
	{
		/// <summary>
		/// Unknown is 0, the default for an unset Gender field.
		/// </summary>
		Unknown,
		Male,
		Female
	}
}
