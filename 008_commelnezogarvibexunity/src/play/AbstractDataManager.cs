/*
 * Holds the match state for one table (match number, type, status, small blind and own seat),
 * which subclasses extend and release in Destroy.
 */
namespace com.melnezo.garvibex.unity.play
{
    public abstract class AbstractDataManager
    {
        public readonly string TableNo;

        public string MatchNo;
        public EMatchType MatchType;
        public EMatchStatus MatchStatus;
        public long MatchSmallBlind = -1;
        public int MySeatNo = int.MinValue;

        public AbstractDataManager(string tableNo)
        {
            this.TableNo = tableNo;
        }

        public virtual void Destroy()
        {
        }
    }
}
