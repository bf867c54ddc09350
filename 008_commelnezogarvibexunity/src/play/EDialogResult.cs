namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Results the play dialogs close with, read back as numbers by their callers: YES is 1 (lose:
    /// play again), OK is 3 (win: next stage; result boxes), OFFLINE_PLAY_AGAIN is 6 (win: the same
    /// map again).
    /// </summary>
    public enum EDialogResult
    {
        YES = 1,
        NO = 2,
        OK = 3,
        CANCEL = 4,
        OFFLINE_PLAY_AGAIN = 6
    }
}
