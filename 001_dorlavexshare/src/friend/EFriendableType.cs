/*
 * Lists kinds of friendable source as explicit codes; 2 and 8 are skipped.
 */
namespace dorlavex.share.friend
{
    public enum EFriendableType
    {
        None = 0,

        Suggested = 1,

        Phone = 3,

        Email = 4,

        Facebook = 5,

        GooglePlus = 6,

        Zalo = 7,

        NearBy = 9
    }
}
