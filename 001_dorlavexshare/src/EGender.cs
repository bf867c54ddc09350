/*
 * Lists gender codes, with None at 0 and Other at 99.
 */
namespace dorlavex.share
{
    public enum EGender
    {
        None = 0,
        male = 1,
        female = 2,
        Other = 99
    }
}
