/*
 * Enumerates Update, FixedUpdate, LateUpdate and SlowUpdate as 0 to 3, with Invalid fixed at -1.
 */
namespace MovementEffects
{
    public enum Segment
    {
        Invalid = -1,
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate
    }
}
