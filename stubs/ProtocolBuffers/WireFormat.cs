// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    public static class WireFormat
    {
        public static bool IsEndGroupTag(uint tag)
        {
            return gp::WireFormat.GetTagWireType(tag) == gp::WireFormat.WireType.EndGroup;
        }
    }
}
