// Replacement for the protobuf-csharp-port lite runtime (Google.ProtocolBuffers), written for this project.
using System;
using System.IO;
using gp = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Base of every message builder. It holds the message being built; a builder states only how
    /// its fields are read (MergeFrom of a CodedInputStream with a registry) and its setters.
    /// </summary>
    public abstract class GeneratedBuilderLite<TMessage, TBuilder>
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>, new()
    {
        private TMessage result = new TMessage();

        protected virtual TBuilder ThisBuilder
        {
            get { return (TBuilder)this; }
        }

        /// <summary>The message the setters write to; null once it has been built.</summary>
        protected virtual TMessage MessageBeingBuilt
        {
            get { return result; }
        }

        public virtual TMessage DefaultInstanceForType
        {
            get { return new TMessage().DefaultInstanceForType; }
        }

        public virtual TBuilder Clear()
        {
            result = new TMessage();
            return ThisBuilder;
        }

        public virtual TBuilder Clone()
        {
            return new TBuilder().MergeFrom(MessageBeingBuilt);
        }

        /// <summary>Hands out the message without checking required fields; a builder builds once.</summary>
        public virtual TMessage BuildPartial()
        {
            if (result == null)
            {
                throw new InvalidOperationException("build() has already been called on this Builder");
            }
            TMessage returnMe = result;
            result = null;
            return returnMe;
        }

        public TMessage Build()
        {
            TMessage message = MessageBeingBuilt;
            if (message != null && !message.IsInitialized)
            {
                throw new InvalidOperationException("Message " + typeof(TMessage).Name + " is missing required fields.");
            }
            return BuildPartial();
        }

        /// <summary>Like Build, for a message read from bytes: a missing required field is a protocol error.</summary>
        public TMessage BuildParsed()
        {
            TMessage message = MessageBeingBuilt;
            if (message != null && !message.IsInitialized)
            {
                throw new InvalidProtocolBufferException("Message " + typeof(TMessage).Name + " is missing required fields.");
            }
            return BuildPartial();
        }

        public virtual TBuilder MergeFrom(IMessageLite other)
        {
            TMessage message = other as TMessage;
            if (message == null)
            {
                throw new ArgumentException("Cannot merge a " + other.GetType().Name + " into a " + typeof(TMessage).Name + ".", "other");
            }
            return MergeFrom(message);
        }

        /// <summary>Merges the set fields of other as its bytes would: a set field overwrites.</summary>
        public virtual TBuilder MergeFrom(TMessage other)
        {
            ThrowHelper.ThrowIfNull(other, "other");
            return MergeFrom(other.ToByteArray());
        }

        public virtual TBuilder MergeFrom(CodedInputStream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        /// <summary>Reads fields until the end of input (tag 0) or an end-group tag.</summary>
        public abstract TBuilder MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry);

        public TBuilder MergeFrom(ByteString data)
        {
            return MergeFrom(data, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(ByteString data, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(data, "data");
            return MergeWhole(data.Bytes.CreateCodedInput(), extensionRegistry);
        }

        public TBuilder MergeFrom(byte[] data)
        {
            return MergeFrom(data, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(byte[] data, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(data, "data");
            return MergeWhole(new gp::CodedInputStream(data), extensionRegistry);
        }

        /// <summary>Reads the stream to its end.</summary>
        public TBuilder MergeFrom(Stream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(input, "input");
            return MergeWhole(new gp::CodedInputStream(input, true), extensionRegistry);
        }

        public TBuilder MergeDelimitedFrom(Stream input)
        {
            return MergeDelimitedFrom(input, ExtensionRegistry.Empty);
        }

        /// <summary>
        /// Reads a varint size, then exactly that many bytes as the message, so the stream is left
        /// at the next message; the served package's MergeDelimitedFrom does the reading.
        /// </summary>
        public TBuilder MergeDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(input, "input");
            try
            {
                gp::MessageExtensions.MergeDelimitedFrom(new Delimited(coded => MergeWhole(coded, extensionRegistry)), input);
            }
            catch (gp::InvalidProtocolBufferException e)
            {
                throw new InvalidProtocolBufferException(e.Message, e);
            }
            return ThisBuilder;
        }

        /// <summary>Hands the served package's reading of one delimited message on to the builder.</summary>
        private sealed class Delimited : gp::IMessage
        {
            private readonly Action<gp::CodedInputStream> merge;

            public Delimited(Action<gp::CodedInputStream> merge)
            {
                this.merge = merge;
            }

            public gp::Reflection.MessageDescriptor Descriptor
            {
                get { return null; }
            }

            public void MergeFrom(gp::CodedInputStream input)
            {
                merge(input);
            }

            public void WriteTo(gp::CodedOutputStream output)
            {
                throw new NotSupportedException();
            }

            public int CalculateSize()
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>Skips the field that tag (just read) opens.</summary>
        protected void ParseUnknownField(CodedInputStream input, ExtensionRegistry extensionRegistry, uint tag)
        {
            input.SkipLastField();
        }

        /// <summary>Merges a whole input, which must end at tag 0 and not at an end-group tag.</summary>
        private TBuilder MergeWhole(gp::CodedInputStream coded, ExtensionRegistry extensionRegistry)
        {
            CodedInputStream input = new CodedInputStream(coded);
            try
            {
                MergeFrom(input, extensionRegistry);
            }
            catch (gp::InvalidProtocolBufferException e)
            {
                throw new InvalidProtocolBufferException(e.Message, e);
            }
            if (input.LastTag != 0)
            {
                throw new InvalidProtocolBufferException("The message ended at an end-group tag with no group open.");
            }
            return ThisBuilder;
        }
    }
}
