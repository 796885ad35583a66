// Stand-in for the platform's game services: never signed in; cloud data a caller set is handed
// to the player manager; reported scores and unlocked achievements are kept for reading.
using System.Collections.Generic;

public static class GooglePlayManager
{
    public static string CloudData;
    public static readonly List<KeyValuePair<string, int>> ReportedScores = new List<KeyValuePair<string, int>>();
    public static readonly List<string> UnlockedAchievements = new List<string>();

    public static bool Authenticated { get; private set; }

    public static bool IsAvailable()
    {
        return false;
    }

    public static void LoadFromCloud()
    {
        PlayerManager.Instance.ReplacePlayerData(CloudData ?? string.Empty);
    }

    public static void ReportScore(int score, string leaderboardId)
    {
        ReportedScores.Add(new KeyValuePair<string, int>(leaderboardId, score));
    }

    public static void UnlockAchievement(string id)
    {
        UnlockedAchievements.Add(id);
    }
}
