// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using System;
using System.IO;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Bytes that are no valid message of the type asked for: malformed, cut short, or missing a
    /// required field.
    /// </summary>
    public sealed class InvalidProtocolBufferException : IOException
    {
        internal InvalidProtocolBufferException(string message)
            : base(message)
        {
        }

        internal InvalidProtocolBufferException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
