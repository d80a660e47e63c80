namespace GooglePlayGames.BasicApi.Events
{

    /// <summary>
    /// Visibility of the event on the server.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event is to be hidden from the player.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// The event is to be revealed to the player.
        /// </summary>
        Revealed = 2,
    }
}
