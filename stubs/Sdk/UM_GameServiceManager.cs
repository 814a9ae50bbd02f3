// Stands in for the cross-platform game-services manager UM_GameServiceManager (achievements/leaderboards UI).
using SA.Pattern;

/// <summary>Opens the achievements and leaderboards screens (logged only) and resets achievements.</summary>
public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public void ShowAchievementsUI()
    {
        StandIn.Log("GameServices", "ShowAchievementsUI");
    }

    public void ShowLeaderBoardsUI()
    {
        StandIn.Log("GameServices", "ShowLeaderBoardsUI");
    }

    /// <summary>Clears the achievements GooglePlayManager keeps.</summary>
    public void ResetAchievements()
    {
        StandIn.Log("GameServices", "ResetAchievements");
        GooglePlayManager.Instance.ClearAchievements();
    }
}
