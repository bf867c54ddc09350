using com.melnezo.garvibex.unity.common.data;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Keys of the account's public item (UserPublicInfoSubscription) read by name elsewhere.
    /// TABLE_INFO is the table the account sits at, the key the item calls TABLE_ME.
    /// </summary>
    public enum EOTPublicUser : short
    {
        TABLE_INFO = UserPublicInfoSubscription.TABLE_ME
    }
}
