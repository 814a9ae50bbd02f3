// Stands in for the iOS plugin's Game Center manager: achievement progress and leaderboard scores.
using System.Collections.Generic;

/// <summary>Keeps achievement progress (percent) and best leaderboard scores.</summary>
public static class GameCenterManager
{
    private static readonly Dictionary<string, GK_AchievementTemplate> _achievements = new Dictionary<string, GK_AchievementTemplate>();
    private static readonly Dictionary<string, double> _bestScores = new Dictionary<string, double>();

    static GameCenterManager()
    {
        StandIn.Resetting += () =>
        {
            _achievements.Clear();
            _bestScores.Clear();
        };
    }

    /// <summary>Stores the achievement's progress in percent; a lower value never replaces a higher one.</summary>
    public static void SubmitAchievement(float percent, string achievementId, bool isCompleteNotification)
    {
        GK_AchievementTemplate achievement;
        if (!_achievements.TryGetValue(achievementId, out achievement))
        {
            achievement = new GK_AchievementTemplate();
            _achievements[achievementId] = achievement;
        }
        if (percent > achievement.Progress)
        {
            achievement.Progress = percent;
        }
        StandIn.Log("GameCenter", "SubmitAchievement " + achievementId + " " + percent + "%"
            + (isCompleteNotification ? " (banner on complete)" : string.Empty));
    }

    /// <summary>The stored achievement, or null when none was submitted.</summary>
    public static GK_AchievementTemplate GetAchievement(string achievementId)
    {
        GK_AchievementTemplate achievement;
        _achievements.TryGetValue(achievementId, out achievement);
        return achievement;
    }

    /// <summary>Keeps the best score per leaderboard.</summary>
    public static void ReportScore(double score, string leaderboardId)
    {
        double best;
        if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            _bestScores[leaderboardId] = score;
        }
        StandIn.Log("GameCenter", "ReportScore " + leaderboardId + " " + score);
    }

    /// <summary>Host/test hook: the best score reported to a leaderboard, or null when none.</summary>
    public static double? GetBestScore(string leaderboardId)
    {
        double score;
        if (_bestScores.TryGetValue(leaderboardId, out score))
        {
            return score;
        }
        return null;
    }
}

/// <summary>A Game Center achievement and its progress in percent.</summary>
public class GK_AchievementTemplate
{
    public float Progress { get; internal set; }
}
