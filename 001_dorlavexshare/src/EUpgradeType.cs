/*
 * Lists upgrade kinds: TK, Kho and Toc are 1, 2 and 3.
 */
namespace dorlavex.share
{
    public enum EUpgradeType
    {
        None = 0,
        TK = 1,
        Kho = 2,
        Toc = 3,
        Other = 99
    }
}
