// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Reads tags and values from the served Google.Protobuf coded stream.
    /// </summary>
    public sealed class CodedInputStream
    {
        private readonly gp::CodedInputStream input;
        private uint lastTag;

        internal CodedInputStream(gp::CodedInputStream input)
        {
            this.input = input;
        }

        /// <summary>The tag ReadTag returned last: 0 once the input has ended.</summary>
        internal uint LastTag
        {
            get { return lastTag; }
        }

        /// <summary>The next field's tag, or 0 at the end of input.</summary>
        public uint ReadTag()
        {
            lastTag = input.ReadTag();
            return lastTag;
        }

        public string ReadString()
        {
            return input.ReadString();
        }

        public uint ReadUInt32()
        {
            return input.ReadUInt32();
        }

        internal void SkipLastField()
        {
            input.SkipLastField();
        }
    }
}
