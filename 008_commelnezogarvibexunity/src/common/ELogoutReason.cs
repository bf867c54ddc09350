namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Why the client went back to the Login scene; the Login scene shows a message for the
    /// server's reasons and logs in again for Relogin.
    /// </summary>
    public enum ELogoutReason
    {
        None,
        ServerConnectError,
        ServerKick,
        ServerForce,
        Relogin,
        ByApplicationQuit,
        MyTest99
    }
}
