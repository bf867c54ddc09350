namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Where a texture comes from: the web (an http address) or the client's own resources.
    /// </summary>
    public enum EUrlType
    {
        Url,
        Scene
    }
}
