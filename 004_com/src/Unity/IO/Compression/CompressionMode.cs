/*
 * Chooses whether a stream compresses or decompresses; Decompress, listed first, is 0.
 */
namespace Unity.IO.Compression {
    public enum CompressionMode
    {
        Decompress,
        Compress
    }
}
