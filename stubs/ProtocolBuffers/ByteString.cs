// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Immutable bytes, kept as a served Google.Protobuf ByteString.
    /// </summary>
    public sealed class ByteString
    {
        private readonly gp::ByteString bytes;

        private ByteString(gp::ByteString bytes)
        {
            this.bytes = bytes;
        }

        internal gp::ByteString Bytes
        {
            get { return bytes; }
        }
    }
}
