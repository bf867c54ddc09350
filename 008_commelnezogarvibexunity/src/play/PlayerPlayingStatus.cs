/*
 * Closed set of three player statuses, each a single shared instance with a byte code, so statuses
 * can be compared by reference. Parse maps 0, 1 and 2 to those instances and returns null for any
 * other byte, so callers must check the result.
 */
namespace com.melnezo.garvibex.unity.play
{
    public class PlayerPlayingStatus
    {
        private const byte CODE_FOLD = 0;
        private const byte CODE_PLAYING = 1;
        private const byte CODE_LEAVING = 2;

        public static readonly PlayerPlayingStatus FOLD = new PlayerPlayingStatus(CODE_FOLD);
        public static readonly PlayerPlayingStatus PLAYING = new PlayerPlayingStatus(CODE_PLAYING);
        public static readonly PlayerPlayingStatus LEAVING = new PlayerPlayingStatus(CODE_LEAVING);

        /// <summary>
        /// Protected, so only this class and its subclasses can create new instances.
        /// </summary>
        protected PlayerPlayingStatus(byte code)
        {
            Code = code;
        }

        public byte Code { get; private set; }

        public static PlayerPlayingStatus Parse(byte code)
        {
            switch (code)
            {
                case CODE_FOLD:
                    return FOLD;

                case CODE_PLAYING:
                    return PLAYING;

                case CODE_LEAVING:
                    return LEAVING;

                default:
                    return null;

            }
        }
    }
}
