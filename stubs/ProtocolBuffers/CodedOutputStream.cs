// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Writes fields (tag, then value) onto the served Google.Protobuf coded stream.
    /// </summary>
    public sealed class CodedOutputStream
    {
        private readonly gp::CodedOutputStream output;

        internal CodedOutputStream(gp::CodedOutputStream output)
        {
            this.output = output;
        }

        public void WriteString(int fieldNumber, string value)
        {
            output.WriteTag(fieldNumber, gp::WireFormat.WireType.LengthDelimited);
            output.WriteString(value);
        }

        public void WriteUInt32(int fieldNumber, uint value)
        {
            output.WriteTag(fieldNumber, gp::WireFormat.WireType.Varint);
            output.WriteUInt32(value);
        }

        /// <summary>Bytes of the tag, the length and the UTF-8 text.</summary>
        public static int ComputeStringSize(int fieldNumber, string value)
        {
            return gp::CodedOutputStream.ComputeTagSize(fieldNumber) + gp::CodedOutputStream.ComputeStringSize(value);
        }

        public static int ComputeUInt32Size(int fieldNumber, uint value)
        {
            return gp::CodedOutputStream.ComputeTagSize(fieldNumber) + gp::CodedOutputStream.ComputeUInt32Size(value);
        }
    }
}
