// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using System.IO;
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Base of every message. A message states its own fields in WriteTo and SerializedSize;
    /// everything else has a working default.
    /// </summary>
    public abstract class GeneratedMessageLite<TMessage, TBuilder> : IMessageLite
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>, new()
    {
        private static TMessage defaultInstance;

        /// <summary>A message with no field set, one per message type.</summary>
        public virtual TMessage DefaultInstanceForType
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new TMessage();
                }
                return defaultInstance;
            }
        }

        protected virtual TMessage ThisMessage
        {
            get { return (TMessage)this; }
        }

        /// <summary>False when a required field is missing; messages without one keep true.</summary>
        public virtual bool IsInitialized
        {
            get { return true; }
        }

        public abstract void WriteTo(CodedOutputStream output);

        public abstract int SerializedSize { get; }

        public virtual void PrintTo(TextWriter writer)
        {
        }

        /// <summary>Prints one set field as a text-format line, strings quoted.</summary>
        protected static void PrintField(string name, bool hasValue, object value, TextWriter writer)
        {
            if (!hasValue)
            {
                return;
            }
            string text = value as string;
            if (text != null)
            {
                writer.WriteLine("{0}: \"{1}\"", name, text.Replace("\\", "\\\\").Replace("\"", "\\\""));
            }
            else
            {
                writer.WriteLine("{0}: {1}", name, value);
            }
        }

        public virtual TBuilder ToBuilder()
        {
            return CreateBuilderForType().MergeFrom(ThisMessage);
        }

        public virtual TBuilder CreateBuilderForType()
        {
            return new TBuilder();
        }

        public byte[] ToByteArray()
        {
            byte[] data = new byte[SerializedSize];
            gp::CodedOutputStream output = new gp::CodedOutputStream(data);
            WriteTo(new CodedOutputStream(output));
            output.CheckNoSpaceLeft();
            return data;
        }

        public void WriteDelimitedTo(Stream output)
        {
            gp::CodedOutputStream coded = new gp::CodedOutputStream(output, true);
            coded.WriteLength(SerializedSize);
            WriteTo(new CodedOutputStream(coded));
            coded.Flush();
        }
    }
}
