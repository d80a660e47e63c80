namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// A callback for an invitation being received through the notification system.
    /// The flag indicates whether or not the invitation should be automatically accepted
    /// (since the user has already accepted the notification).
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation,
        bool shouldAutoAccept);
}
