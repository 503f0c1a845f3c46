/*
 * Declares the protobuf-net contract for one server table entry. It has three required members
 * with wire tags 1 to 3, and an extension slot that keeps any fields the contract does not map.
 */
using ProtoBuf;
using System;
namespace client_netio_protocol
{
  /// <summary>
  /// One server table in a ClientResponse (repeated field 10): its name, update type and the
  /// table's bytes, handed to BinDatabase.AddTable.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TableDomData")]
  public class TableDomData : global::ProtoBuf.IExtensible
  {
    
    private string _table_name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"table_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string table_name
    {
      get { return _table_name; }
      set { _table_name = value; }
    }
    private int _updt_type;
    /// <summary>
    /// TwosComplement writes a plain varint, so a negative update type takes ten bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"updt_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int updt_type
    {
      get { return _updt_type; }
      set { _updt_type = value; }
    }
    private byte[] _dom_data;
    /// <summary>
    /// Default format for bytes is a length-prefixed blob, copied as-is.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"dom_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] dom_data
    {
      get { return _dom_data; }
      set { _dom_data = value; }
    }
  
    /// <summary>
    /// Stays null until GetExtensionObject is called with createIfMissing true; it then holds the
    /// unmapped fields.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
