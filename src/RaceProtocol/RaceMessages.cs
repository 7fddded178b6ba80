/*
 * Defines the online race's network messages as lite protocol buffer classes, each a read-only
 * message with a nested Builder that fills it. A sender calls a Builder setter, then Build;
 * WriteTo emits the bytes and SerializedSize gives their count ahead of time. A receiver calls
 * ParseFrom, which runs the Builder's MergeFrom over the bytes and returns the finished message. A
 * field reaches the wire only when its setter has raised the matching has flag, so an unset field
 * and a field set to its default are told apart. The Builder, being nested, writes the message's
 * private fields directly through MessageBeingBuilt.
 */
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;

// The messages of the online race that ICar.cs lacks, in its form. Each message has at most one
// field, number 1; the lite runtime gives the members a message does not override.
namespace RaceProtocol {
  #region Messages
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgFinishLoadingMap : GeneratedMessageLite<MsgFinishLoadingMap, MsgFinishLoadingMap.Builder> {
    /// <summary>
    /// Set only by SetPlayerId; a PlayerId of 0 that was set is still written, while an unset one
    /// is left out.
    /// </summary>
    private bool hasPlayerId;
    private uint playerId_;
    public uint PlayerId {
      get { return playerId_; }
    }

    /// <summary>
    /// For PlayerId 5 this writes the tag byte 8 then the varint 5, two bytes in all; with no id
    /// set nothing is written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasPlayerId) {
        output.WriteUInt32(1, playerId_);
      }
    }

    /// <summary>
    /// Must agree byte for byte with WriteTo: PlayerId 5 gives 1 tag byte + 1 varint byte = 2,
    /// while PlayerId 300 needs a two-byte varint and gives 3.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = 0;
        if (hasPlayerId) {
          size += pb::CodedOutputStream.ComputeUInt32Size(1, playerId_);
        }
        return size;
      }
    }

    /// <summary>
    /// The byte array goes to the Builder's inherited MergeFrom, which reaches the stream overload
    /// below; BuildParsed then hands back the filled message.
    /// </summary>
    public static MsgFinishLoadingMap ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgFinishLoadingMap, Builder> {

      /// <summary>
      /// Reads tag after tag until the input ends or an end-group tag appears; each tag is field
      /// number × 8 plus the wire type.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            // ReadTag gives 0 once the input is used up, which ends a normal parse.
            case 0: {
              return this;
            }
            default: {
              // Wire type 4 closes a group; returning here stops this message at the group's end
              // instead of reading past it.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              // Fields this message does not know are skipped through the runtime, so bytes from a
              // sender with more fields still parse.
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
            // Field 1, wire type 0 (varint).
            case 8: {
              // If field 1 comes more than once, each read overwrites the last, so the final value
              // wins.
              SetPlayerId(input.ReadUInt32());
              break;
            }
          }
        }
      }

      /// <summary>
      /// Returns the Builder so calls chain, as in new Builder().SetPlayerId(id).Build(); a uint
      /// cannot be null, so no check is needed.
      /// </summary>
      public Builder SetPlayerId(uint value) {
        MessageBeingBuilt.hasPlayerId = true;
        MessageBeingBuilt.playerId_ = value;
        return this;
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgStartRace : GeneratedMessageLite<MsgStartRace, MsgStartRace.Builder> {
    /// <summary>
    /// No fields, so nothing is written and SerializedSize is 0; the message is still a distinct
    /// type for its receiver.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    public static MsgStartRace ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgStartRace, Builder> {

      /// <summary>
      /// With no known field, every tagged field in the input is passed to ParseUnknownField; an
      /// empty input returns at once on tag 0.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgGameResult : GeneratedMessageLite<MsgGameResult, MsgGameResult.Builder> {
    /// <summary>
    /// Writes nothing: this message has no fields of its own.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    /// <summary>
    /// Parsing an empty byte array succeeds and yields a message with no fields set.
    /// </summary>
    public static MsgGameResult ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgGameResult, Builder> {

      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgFinishRace : GeneratedMessageLite<MsgFinishRace, MsgFinishRace.Builder> {
    /// <summary>
    /// Zero bytes on the wire, the same as every other field-less message here.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    public static MsgFinishRace ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgFinishRace, Builder> {

      /// <summary>
      /// The same loop as the other field-less messages: only tag 0 and end-group tags stop it, all
      /// others are skipped.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgOnPeerConnected : GeneratedMessageLite<MsgOnPeerConnected, MsgOnPeerConnected.Builder> {
    /// <summary>
    /// Raised only by SetPeerDisplayName; without it the empty default below is never written.
    /// </summary>
    private bool hasPeerDisplayName;
    /// <summary>
    /// Starts empty so the getter never returns null, even for a message parsed without field 1.
    /// </summary>
    private string peerDisplayName_ = "";
    public string PeerDisplayName {
      get { return peerDisplayName_; }
    }

    /// <summary>
    /// A name "abc" is written as tag byte 10, length byte 3, then its three UTF-8 bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasPeerDisplayName) {
        output.WriteString(1, peerDisplayName_);
      }
    }

    /// <summary>
    /// For "abc": 1 tag byte + 1 length byte + 3 data bytes = 5; the length prefix grows past one
    /// byte once the UTF-8 data reaches 128 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = 0;
        if (hasPeerDisplayName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, peerDisplayName_);
        }
        return size;
      }
    }

    public static MsgOnPeerConnected ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgOnPeerConnected, Builder> {

      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
            // Field 1, wire type 2 (length-delimited).
            case 10: {
              // Tag 10 is field 1 with wire type 2; ReadString takes the length prefix and reads
              // that many bytes as UTF-8.
              SetPeerDisplayName(input.ReadString());
              break;
            }
          }
        }
      }

      public Builder SetPeerDisplayName(string value) {
        // A null name throws here before the has flag or the field changes, so the message keeps
        // its earlier state.
        pb::ThrowHelper.ThrowIfNull(value, "value");
        MessageBeingBuilt.hasPeerDisplayName = true;
        MessageBeingBuilt.peerDisplayName_ = value;
        return this;
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgOnPeerDisconnect : GeneratedMessageLite<MsgOnPeerDisconnect, MsgOnPeerDisconnect.Builder> {
    /// <summary>
    /// Carries no data; the peer it concerns is not part of its bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    /// <summary>
    /// Like the others, the parse keeps no unknown fields in the message it returns beyond what the
    /// runtime stores.
    /// </summary>
    public static MsgOnPeerDisconnect ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgOnPeerDisconnect, Builder> {

      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Holds one string field; its text is carried as given and no time is parsed from it here.
  /// </summary>
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgNowTime : GeneratedMessageLite<MsgNowTime, MsgNowTime.Builder> {
    private bool hasNowTime;
    private string nowTime_ = "";
    public string NowTime {
      get { return nowTime_; }
    }

    /// <summary>
    /// Writes field 1 only when SetNowTime has run, even if the value set was the empty string.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasNowTime) {
        output.WriteString(1, nowTime_);
      }
    }

    /// <summary>
    /// The empty string set through SetNowTime still costs 2 bytes, a tag and a zero length; left
    /// unset it costs 0.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = 0;
        if (hasNowTime) {
          size += pb::CodedOutputStream.ComputeStringSize(1, nowTime_);
        }
        return size;
      }
    }

    public static MsgNowTime ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgNowTime, Builder> {

      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
            // Field 1, wire type 2 (length-delimited).
            case 10: {
              // A repeated field 1 in the input replaces the earlier string, so the last one read
              // is kept.
              SetNowTime(input.ReadString());
              break;
            }
          }
        }
      }

      /// <summary>
      /// Throws on null like SetPeerDisplayName, before any field is touched.
      /// </summary>
      public Builder SetNowTime(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        MessageBeingBuilt.hasNowTime = true;
        MessageBeingBuilt.nowTime_ = value;
        return this;
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgIntoBackground : GeneratedMessageLite<MsgIntoBackground, MsgIntoBackground.Builder> {
    /// <summary>
    /// No payload: WriteTo and SerializedSize agree on zero bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    public static MsgIntoBackground ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgIntoBackground, Builder> {

      /// <summary>
      /// Any field in the input is skipped, so this parse never fails on extra data of a known wire
      /// type.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// The same layout as MsgOnPeerConnected: one optional string, field 1, with the same wire bytes
  /// for the same name.
  /// </summary>
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgPeerBecameAvailable : GeneratedMessageLite<MsgPeerBecameAvailable, MsgPeerBecameAvailable.Builder> {
    private bool hasPeerDisplayName;
    private string peerDisplayName_ = "";
    public string PeerDisplayName {
      get { return peerDisplayName_; }
    }

    /// <summary>
    /// Writes the name only if one was set through the Builder, so a message built without it is
    /// empty on the wire.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasPeerDisplayName) {
        output.WriteString(1, peerDisplayName_);
      }
    }

    public override int SerializedSize {
      get {
        int size = 0;
        if (hasPeerDisplayName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, peerDisplayName_);
        }
        return size;
      }
    }

    /// <summary>
    /// The returned message's PeerDisplayName is "" when the bytes held no field 1.
    /// </summary>
    public static MsgPeerBecameAvailable ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgPeerBecameAvailable, Builder> {

      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
            // Field 1, wire type 2 (length-delimited).
            case 10: {
              SetPeerDisplayName(input.ReadString());
              break;
            }
          }
        }
      }

      /// <summary>
      /// Chains like the other setters; a second call replaces the name and leaves the has flag
      /// set.
      /// </summary>
      public Builder SetPeerDisplayName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        MessageBeingBuilt.hasPeerDisplayName = true;
        MessageBeingBuilt.peerDisplayName_ = value;
        return this;
      }
    }
  }

  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class MsgPeerBecameUnavailable : GeneratedMessageLite<MsgPeerBecameUnavailable, MsgPeerBecameUnavailable.Builder> {
    /// <summary>
    /// Writes nothing; the message has no fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
    }

    public override int SerializedSize {
      get { return 0; }
    }

    public static MsgPeerBecameUnavailable ParseFrom(byte[] data) {
      return new Builder().MergeFrom(data).BuildParsed();
    }
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public sealed class Builder : GeneratedBuilderLite<MsgPeerBecameUnavailable, Builder> {

      /// <summary>
      /// Ends on tag 0 or an end-group tag and skips everything else, as in the other field-less
      /// messages.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              return this;
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag);
              break;
            }
          }
        }
      }
    }
  }

  #endregion
}
