// Stands in for the Google Play plugin's games manager: achievements, leaderboards and their results.
using System;
using System.Collections.Generic;
using SA.Pattern;

/// <summary>
/// Keeps achievements (id to state and steps) and best leaderboard scores, and raises the plugin's
/// loaded and updated actions.
/// </summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
    public static event Action<GP_AchievementResult> ActionAchievementUpdated;

    private readonly Dictionary<string, GPAchievement> _achievements = new Dictionary<string, GPAchievement>();
    private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();

    static GooglePlayManager()
    {
        StandIn.Resetting += () =>
        {
            ActionAchievementsLoaded = null;
            ActionLeaderboardsLoaded = null;
            ActionAchievementUpdated = null;
        };
    }

    /// <summary>
    /// Host/test hook: registers an incremental achievement that unlocks when its steps reach
    /// totalSteps. Ids never registered just accumulate steps.
    /// </summary>
    public void SetTotalSteps(string achievementId, int totalSteps)
    {
        GetOrAdd(achievementId).TotalSteps = totalSteps;
    }

    /// <summary>Host/test hook: the best score submitted to a leaderboard, or null when none.</summary>
    public long? GetBestScore(string leaderboardId)
    {
        long score;
        if (_bestScores.TryGetValue(leaderboardId, out score))
        {
            return score;
        }
        return null;
    }

    /// <summary>The stored achievement, or null when nothing reached it yet.</summary>
    public GPAchievement GetAchievement(string achievementId)
    {
        GPAchievement achievement;
        _achievements.TryGetValue(achievementId, out achievement);
        return achievement;
    }

    public void LoadAchievements()
    {
        StandIn.Log("GooglePlay", "LoadAchievements (" + _achievements.Count + " stored)");
        if (null != ActionAchievementsLoaded)
        {
            ActionAchievementsLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK));
        }
    }

    public void LoadLeaderBoards()
    {
        StandIn.Log("GooglePlay", "LoadLeaderBoards (" + _bestScores.Count + " with scores)");
        if (null != ActionLeaderboardsLoaded)
        {
            ActionLeaderboardsLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK));
        }
    }

    public void UnlockAchievementById(string achievementId)
    {
        GPAchievement achievement = GetOrAdd(achievementId);
        achievement.State = GPAchievementState.STATE_UNLOCKED;
        if (0 < achievement.TotalSteps)
        {
            achievement.CurrentSteps = achievement.TotalSteps;
        }
        StandIn.Log("GooglePlay", "UnlockAchievementById " + achievementId);
        // STATUS_ACHIEVEMENT_UNLOCKED answers only an increment that unlocked its achievement.
        RaiseUpdated(achievementId, GP_GamesStatusCodes.STATUS_OK);
    }

    /// <summary>Adds steps; unlocks when a registered total is reached.</summary>
    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        GPAchievement achievement = GetOrAdd(achievementId);
        bool becameUnlocked = false;
        if (GPAchievementState.STATE_UNLOCKED != achievement.State)
        {
            achievement.CurrentSteps += numsteps;
            if (0 < achievement.TotalSteps && achievement.CurrentSteps >= achievement.TotalSteps)
            {
                achievement.CurrentSteps = achievement.TotalSteps;
                achievement.State = GPAchievementState.STATE_UNLOCKED;
                becameUnlocked = true;
            }
        }
        StandIn.Log("GooglePlay", "IncrementAchievementById " + achievementId + " +" + numsteps + " -> "
            + achievement.CurrentSteps + (0 < achievement.TotalSteps ? "/" + achievement.TotalSteps : string.Empty)
            + (becameUnlocked ? " unlocked" : string.Empty));
        RaiseUpdated(achievementId, becameUnlocked
            ? GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNLOCKED
            : GP_GamesStatusCodes.STATUS_OK);
    }

    /// <summary>Keeps the best score per leaderboard.</summary>
    public void SubmitScoreById(string leaderboardId, long score)
    {
        long best;
        if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            _bestScores[leaderboardId] = score;
        }
        StandIn.Log("GooglePlay", "SubmitScoreById " + leaderboardId + " " + score);
    }

    /// <summary>Drops every stored achievement (used by UM_GameServiceManager.ResetAchievements).</summary>
    internal void ClearAchievements()
    {
        _achievements.Clear();
    }

    private GPAchievement GetOrAdd(string achievementId)
    {
        GPAchievement achievement;
        if (!_achievements.TryGetValue(achievementId, out achievement))
        {
            achievement = new GPAchievement();
            _achievements[achievementId] = achievement;
        }
        return achievement;
    }

    private static void RaiseUpdated(string achievementId, GP_GamesStatusCodes code)
    {
        if (null != ActionAchievementUpdated)
        {
            ActionAchievementUpdated(new GP_AchievementResult(achievementId, code));
        }
    }
}

/// <summary>Status codes of Google Play game calls.</summary>
public enum GP_GamesStatusCodes
{
    STATUS_OK,
    STATUS_ACHIEVEMENT_UNLOCKED
}

/// <summary>Outcome of a Google Play game call.</summary>
public class GooglePlayResult
{
    public GooglePlayResult(GP_GamesStatusCodes response)
    {
        Response = response;
    }

    public GP_GamesStatusCodes Response { get; private set; }

    /// <summary>Every status code this stand-in answers with is a success.</summary>
    public bool IsSucceeded
    {
        get { return GP_GamesStatusCodes.STATUS_OK == Response || GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNLOCKED == Response; }
    }

    public string Message
    {
        get { return Response.ToString(); }
    }
}

/// <summary>Outcome of an achievement unlock or increment.</summary>
public class GP_AchievementResult : GooglePlayResult
{
    public GP_AchievementResult(string achievementId, GP_GamesStatusCodes response)
        : base(response)
    {
        this.achievementId = achievementId;
    }

    public string achievementId { get; private set; }
}

/// <summary>State of a Google Play achievement.</summary>
public enum GPAchievementState
{
    STATE_REVEALED,
    STATE_UNLOCKED
}

/// <summary>A stored achievement: state, current steps and (for registered incremental ones) total steps.</summary>
public class GPAchievement
{
    public GPAchievement()
    {
        State = GPAchievementState.STATE_REVEALED;
    }

    public GPAchievementState State { get; internal set; }

    public int CurrentSteps { get; internal set; }

    /// <summary>0 when the host did not register a total.</summary>
    public int TotalSteps { get; internal set; }
}
