namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Why a seat's money went up; the table feed sends it as a number and nothing reads a member
    /// by name.
    /// </summary>
    public enum EIncreaseMoneyReason
    {
    }
}
