/*
 * Numbers the three block kinds, 0 to 2, that compression code distinguishes.
 */
namespace Unity.IO.Compression {
    internal enum BlockType
    {
        Uncompressed = 0,
        Static = 1,
        Dynamic = 2
    }
}
