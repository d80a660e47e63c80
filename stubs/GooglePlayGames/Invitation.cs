// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Multiplayer.Invitation (not available here):
// src's vendored MPLobby.cs names it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
