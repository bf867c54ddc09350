using System.IO;

namespace Unity.IO.Compression {
    /// <summary>
    /// The gzip stream of this port, over the framework's own; CompressionMode keeps the same
    /// values as System.IO.Compression.CompressionMode.
    /// </summary>
    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen = false)
            : base(stream, (System.IO.Compression.CompressionMode)mode, leaveOpen)
        {
        }
    }
}
