/*
 * Pairs a fixed seat number with that seat's view and data objects, which are assigned separately.
 */
namespace com.melnezo.garvibex.unity.play
{
    public class Seat1
    {
        public readonly int SeatNo;
        public SeatView SeatView;
        public SeatData SeatData;

        public Seat1(int seatNo)
        {
            this.SeatNo = seatNo;
        }
    }
}
