namespace Assets._Scripts.Control
{
    /// <summary>
    /// What GesturesController recognised; Tap is also its "no swipe" value.
    /// </summary>
    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right,
        Tap
    }
}
