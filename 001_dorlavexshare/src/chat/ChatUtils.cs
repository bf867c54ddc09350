/*
 * Builds channel IDs for a user's invitation and notification channels by joining the user ID to a
 * sub-channel name with ClientUtils.GenerateKey.
 */
namespace dorlavex.share.chat
{
    public class ChatUtils
    {
        public static string GenerateChatInvitationChannelID(string userID, string subChannelID = "invite")
        {
            return ClientUtils.GenerateKey(userID, subChannelID);
        }

        public static string GenerateChatNotificationChannelID(string userID, string subChannelID = "noti")
        {
            return ClientUtils.GenerateKey(userID, subChannelID);
        }

        public static string GetUserIDFromChatNotificationChannelID(string channelID)
        {
            // Takes element 0 of SplitKey. This relies on the user ID having been the first part
            // passed to GenerateKey.
            return ClientUtils.SplitKey(channelID)[0];
        }
    }
}
