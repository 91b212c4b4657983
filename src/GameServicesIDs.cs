public partial class PluginInterface
{
    /// <summary>
    /// One leaderboard's name and its ID on Android, iOS and Amazon; AVAchievementID holds the same
    /// for achievements.
    /// </summary>
    public class AVLeaderboardID
    {
        public string Name;
        public string AndroidID;
        public string iOSID;
        public string AmazonID;
    }

    public class AVAchievementID
    {
        public string Name;
        public string AndroidID;
        public string iOSID;
        public string AmazonID;
    }
}
