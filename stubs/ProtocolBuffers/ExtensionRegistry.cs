// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// The messages have no extensions, so the empty registry is the only one.
    /// </summary>
    public sealed class ExtensionRegistry
    {
        private static readonly ExtensionRegistry empty = new ExtensionRegistry();

        private ExtensionRegistry()
        {
        }

        public static ExtensionRegistry Empty
        {
            get { return empty; }
        }
    }
}
