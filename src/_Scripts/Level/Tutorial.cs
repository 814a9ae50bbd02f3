namespace Assets._Scripts.Level
{
    /// <summary>
    /// Names the tutorial a level teaches.
    /// </summary>
    public enum Tutorial
    {
        None,
        Basic
    }
}
