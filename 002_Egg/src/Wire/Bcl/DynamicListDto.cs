/*
 * A protobuf message holding a repeated list of DynamicValueDto entries under field 1. It is
 * written by WriteTo through InternalWriteTo and parsed through Parser or MergeFrom, which both
 * route into InternalMergeFrom. Unrecognized fields are kept in _unknownFields, so they are
 * written back out unchanged. Equality, hashing and cloning all cover both the list and the
 * unknown fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Egg.Wire.Bcl {

#region Messages
public sealed class DynamicListDto : pb::IMessage<DynamicListDto>, pb::IBufferMessage {
  /// <summary>
  /// The parser builds each message from a fresh empty instance and then merges the input into it.
  /// </summary>
  private static readonly pb::MessageParser<DynamicListDto> _parser = new pb::MessageParser<DynamicListDto>(() => new DynamicListDto());
  /// <summary>
  /// Stays null until an unknown field is read or merged; the write, size and hash code methods
  /// check for null before using it.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<DynamicListDto> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Egg.Wire.Bcl.BclReflection.Descriptor.MessageTypes[9]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public DynamicListDto() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public DynamicListDto(DynamicListDto other) : this() {
    // RepeatedField.Clone copies each element message as well, so changing the copy's Values
    // leaves the source untouched.
    values_ = other.values_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public DynamicListDto Clone() {
    return new DynamicListDto(this);
  }

  /// <summary>Field number for the "values" field.</summary>
  public const int ValuesFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 shifted left three bits (8) plus wire type 2 for length-delimited messages:
  /// 8 + 2 = 10.
  /// </summary>
  private static readonly pb::FieldCodec<global::Egg.Wire.Bcl.DynamicValueDto> _repeated_values_codec
      = pb::FieldCodec.ForMessage(10, global::Egg.Wire.Bcl.DynamicValueDto.Parser);
  /// <summary>
  /// This field is readonly and never null. Values returns this same instance, so callers add or
  /// clear entries in place rather than assigning a new list.
  /// </summary>
  private readonly pbc::RepeatedField<global::Egg.Wire.Bcl.DynamicValueDto> values_ = new pbc::RepeatedField<global::Egg.Wire.Bcl.DynamicValueDto>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<global::Egg.Wire.Bcl.DynamicValueDto> Values {
    get { return values_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as DynamicListDto);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(DynamicListDto other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The lists must match element by element, in the same order.
    if(!values_.Equals(other.values_)) return false;
    // The static object.Equals treats two null unknown-field sets as equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= values_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage calls back into InternalWriteTo below.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Entries are written in list order, each under tag 10, followed by any unknown fields.
    values_.WriteTo(ref output, _repeated_values_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    // The sum of the encoded bytes of every entry, with its tag and length prefix, plus the
    // unknown fields.
    size += values_.CalculateSize(_repeated_values_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(DynamicListDto other) {
    // Merging null does nothing.
    if (other == null) {
      return;
    }
    // Entries are appended, not replaced: merging [b] into a message holding [a] leaves [a, b].
    values_.Add(other.values_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // This goes through InternalMergeFrom, so parsing into a non-empty message appends to its
    // existing Values.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag other than 10 is kept as an unknown field rather than dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // Reads each consecutive tag-10 entry as a length-delimited DynamicValueDto and appends
          // it.
          values_.AddEntriesFrom(ref input, _repeated_values_codec);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
