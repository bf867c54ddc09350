namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// What a Measure is measured against: a size in pixels, read each time it is needed.
    /// </summary>
    public interface IMeasureContainer
    {
        int GetWidth();

        int GetHeight();
    }
}
