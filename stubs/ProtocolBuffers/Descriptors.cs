// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.

namespace Google.ProtocolBuffers.Descriptors
{
    /// <summary>
    /// Lite messages carry no descriptors; this type only makes the namespace that generated code
    /// imports exist.
    /// </summary>
    internal static class NoDescriptors
    {
    }
}
