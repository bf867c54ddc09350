namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// What a Measure is a fraction of: its container's height, or else its width.
    /// </summary>
    public enum EMeasureUnit
    {
        PERCENTAGE_WIDTH = 0,
        PERCENTAGE_HEIGHT = 1
    }
}
