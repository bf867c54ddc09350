namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// A game action that the player made on this client and that goes to the server.
    /// </summary>
    public class CommandSignalArgs
    {
        public readonly AbstractGameAction Action;

        public CommandSignalArgs(AbstractGameAction action)
        {
            Action = action;
        }
    }
}
