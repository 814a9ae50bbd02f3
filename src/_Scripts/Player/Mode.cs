namespace Assets._Scripts.Player
{
    /// <summary>
    /// One value per PlayerState subclass, named after it.
    /// </summary>
    public enum Mode
    {
        DefaultPlayerState,
        AsyncSeparatePlayerState,
        AsyncSeparateViceVersaPlayerState,
        AttractGravityPlayerState,
        AttractGravityAsyncSeparatePlayerState,
        AttractGravityAsyncSeparateViceVersaPlayerState,
        JugglerPlayerState,
        LastLevelWinPlayerState
    }
}
