// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using System.IO;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// What the network layer needs of any message: its bytes, plain or length-prefixed.
    /// </summary>
    public interface IMessageLite
    {
        byte[] ToByteArray();

        /// <summary>Writes the size as a varint, then the message bytes.</summary>
        void WriteDelimitedTo(Stream output);
    }
}
