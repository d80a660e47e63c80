namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies whether cached data should be returned if available. Cached data is faster to fetch
    /// than fresh data but may be stale.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Fetch data from cache if available, and only go to network if data is not available in the
        /// cache. It is possible that cached data is incomplete or stale.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Fetch data from network only. This incurs a network round trip, but guarantees that the
        /// data is fresh. Callers generally get much lower fetch performance, so use this sparingly
        /// (e.g. when an explicit refresh button is requested).
        /// </summary>
        ReadNetworkOnly,
    }
}
