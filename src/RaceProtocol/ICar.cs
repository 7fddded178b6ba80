/*
 * Defines MsgHead, a protocol-buffers lite message with one required string field holding a
 * message type name, together with its builder. Values are set only through MsgHead.Builder, whose
 * BuildPartial hands over its single MsgHead instance and then refuses further builds. The
 * ParseFrom overloads feed bytes, streams or coded input into a fresh builder and finish with
 * BuildParsed. The serialized size is computed once and cached, WriteTo emits field 1 only when it
 * is present, and equality and hashing consider the field only when it is set.
 */
using System.CodeDom.Compiler;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Descriptors;
using System;
using pb = global::Google.ProtocolBuffers;

namespace RaceProtocol {
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public static class ICarProto {
    /// <summary>
    /// Descriptor is always null; MsgHead's static constructor only reads it, which makes
    /// ICarProto's static initialisation run before MsgHead is used.
    /// </summary>
    internal static readonly object Descriptor = null;

    #region Extension registration
    public static void RegisterAllExtensions(ExtensionRegistry registry) {
    }
    #endregion

  }

  #region Messages
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgHead : GeneratedMessageLite<MsgHead, MsgHead.Builder> {
    public MsgHead() { }
    /// <summary>
    /// Built from an empty builder, so HasMsgTypeName is false and MsgTypeName is "";
    /// Builder.MergeFrom recognises this exact instance by reference and skips it.
    /// </summary>
    private static readonly MsgHead defaultInstance = new Builder().BuildPartial();
    public static MsgHead DefaultInstance {
      get { return defaultInstance; }
    }

    public override MsgHead DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override MsgHead ThisMessage {
      get { return this; }
    }

    static MsgHead() {
      object.ReferenceEquals(ICarProto.Descriptor, null);
    }

    /// <summary>
    /// With wire type 2 (length-delimited), field number 1 gives the tag the parser matches: (1
    /// &lt;&lt; 3) | 2 = 10.
    /// </summary>
    public const int MsgTypeNameFieldNumber = 1;
    private bool hasMsgTypeName;
    private string msgTypeName_ = "";
    public bool HasMsgTypeName {
      get { return hasMsgTypeName; }
    }
    public string MsgTypeName {
      get { return msgTypeName_; }
    }

    public override bool IsInitialized {
      get {
        // Only the presence flag counts, not the content: after SetMsgTypeName("") the message is
        // initialized even though the text is empty.
        if (!hasMsgTypeName) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize here fills memoizedSerializedSize as a side effect before the field
      // is written.
      int size = SerializedSize;
      if (HasMsgTypeName) {
        output.WriteString(1, MsgTypeName);
      }
    }

    /// <summary>
    /// -1 marks a size not yet computed; the first read stores the sum and later reads return the
    /// stored value.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasMsgTypeName) {
          // Example: for "Ab" this adds 1 tag byte, 1 length byte and 2 UTF-8 bytes, so the size
          // is 4.
          size += pb::CodedOutputStream.ComputeStringSize(1, MsgTypeName);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      if (hasMsgTypeName) hash ^= msgTypeName_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      MsgHead other = obj as MsgHead;
      if (other == null) return false;
      // Two messages are equal when both lack the field, or when both have it with equal strings;
      // text left in an unset field is not compared.
      if (hasMsgTypeName != other.hasMsgTypeName || (hasMsgTypeName && !msgTypeName_.Equals(other.msgTypeName_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("msgTypeName", hasMsgTypeName, msgTypeName_, writer);
    }

    public static MsgHead ParseFrom(pb::ByteString data) {
      // Every parse starts from a new builder, so no state carries over between calls.
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static MsgHead ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static MsgHead ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static MsgHead ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static MsgHead ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static MsgHead ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static MsgHead ParseDelimitedFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
    }
    public static MsgHead ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
    }
    public static MsgHead ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static MsgHead ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(MsgHead prototype) {
      return new Builder().MergeFrom(prototype);
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgHead, Builder> {

      /// <summary>
      /// The builder owns one mutable MsgHead; because Builder is nested, its setters write the
      /// message's private fields directly.
      /// </summary>
      private MsgHead result = new MsgHead();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      protected override MsgHead MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new MsgHead();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override MsgHead DefaultInstanceForType {
        get { return global::RaceProtocol.MsgHead.DefaultInstance; }
      }

      /// <summary>
      /// The first call nulls result, so a second call throws; a setter called after that fails on
      /// the null result.
      /// </summary>
      public override MsgHead BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        MsgHead returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(IMessageLite other) {
        if (other is MsgHead) {
          return MergeFrom((MsgHead) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(MsgHead other) {
        // The default instance is detected by reference; an equal but distinct empty message
        // passes the field check and copies nothing.
        if (other == global::RaceProtocol.MsgHead.DefaultInstance) return this;
        if (other.HasMsgTypeName) {
          MsgTypeName = other.MsgTypeName;
        }
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            // Tag 0 means the input is exhausted; an end-group tag also stops the loop and leaves
            // the enclosing group for the caller to close.
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              // Unrecognised fields are handed to ParseUnknownField and the loop keeps reading.
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
            // Tag 10 is field 1 as length-delimited; if it occurs again, the later value
            // overwrites the earlier one.
            case 10: {
              MsgTypeName = input.ReadString();
              break;
            }
          }
        }
      }
      
      public bool HasMsgTypeName {
        get { return result.HasMsgTypeName; }
      }
      public string MsgTypeName {
        get { return result.MsgTypeName; }
        set { SetMsgTypeName(value); }
      }
      public Builder SetMsgTypeName(string value) {
        // A null value is rejected; ClearMsgTypeName instead resets the text to "" and drops the
        // presence flag, which makes IsInitialized false again.
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasMsgTypeName = true;
        result.msgTypeName_ = value;
        return this;
      }
      public Builder ClearMsgTypeName() {
        result.hasMsgTypeName = false;
        result.msgTypeName_ = "";
        return this;
      }
    }
  }
  
  #endregion
}
