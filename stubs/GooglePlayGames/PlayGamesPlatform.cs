// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (not available here): activating it
// changes nothing; Social's sign-in stays refused.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Activate() { return new PlayGamesPlatform(); }
    }
}
