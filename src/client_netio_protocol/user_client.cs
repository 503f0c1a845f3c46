/*
 * Defines the protobuf-net contracts for the request the client sends and for the response records
 * it receives, as used by encode and decode in PackageProtocol. Each property is bound to a fixed
 * field number, and that number, not the property name, identifies the field on the wire. Changing
 * or reusing a number therefore breaks compatibility with the server, while renaming a property
 * does not. Both classes implement IExtensible, keeping fields with unknown numbers in an
 * extension object so they are not lost when a message is read and written again.
 */
using ProtoBuf;
using System;
namespace client_netio_protocol
{
  /// <summary>
  /// Fields 1–6 are marked required and are written even when zero. Fields 7–15 are optional and
  /// carry DefaultValue attributes, so protobuf-net leaves out any of them whose value equals that
  /// default.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ClientRequest")]
  public class ClientRequest : global::ProtoBuf.IExtensible
  {
    
    private int _service_type;
    /// <summary>
    /// TwosComplement encodes ints as plain varints, so small non-negative values take one byte
    /// while any negative value takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"service_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int service_type
    {
      get { return _service_type; }
      set { _service_type = value; }
    }
    private uint _seq;
    /// <summary>
    /// Filled from NetReq.m_seq_num with an unchecked cast, so a negative sequence number becomes a
    /// large uint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"seq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint seq
    {
      get { return _seq; }
      set { _seq = value; }
    }
    private uint _time;
    /// <summary>
    /// Set from TimerManager.GameTime in the Package constructor, so it records when the Package
    /// was built.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint time
    {
      get { return _time; }
      set { _time = value; }
    }
    private uint _uid;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint uid
    {
      get { return _uid; }
      set { _uid = value; }
    }
    private int _sid;
    /// <summary>
    /// Separate from m_sid, field 9, which Package fills from UtilUserData.GetMSid.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"sid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sid
    {
      get { return _sid; }
      set { _sid = value; }
    }
    private int _aid;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"aid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int aid
    {
      get { return _aid; }
      set { _aid = value; }
    }
    private byte[] _req_url = null;
    /// <summary>
    /// Written as length-delimited bytes, and a null value is simply not written. Package always
    /// sets it to the UTF-8 form of NetReq.ToUrl.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"req_url", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(byte[]))]
    public byte[] req_url
    {
      get { return _req_url; }
      set { _req_url = value; }
    }
    private int _m_scene = default(int);//场景
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"m_scene", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int m_scene
    {
      get { return _m_scene; }
      set { _m_scene = value; }
    }
    private int _m_sid = default(int);  //地图所在区的sid
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"m_sid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int m_sid
    {
      get { return _m_sid; }
      set { _m_sid = value; }
    }
    private int _m_pos = default(int);
    /// <summary>
    /// Filled from UtilUserData.GetCurMapPos; as an optional field it is omitted when 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"m_pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int m_pos
    {
      get { return _m_pos; }
      set { _m_pos = value; }
    }
    private int _cid = default(int); //渠道号
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"cid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cid
    {
      get { return _cid; }
      set { _cid = value; }
    }
    private int _clv = default(int); //client version
    /// <summary>
    /// Package copies NetReq.m_clv here; like the other optional ints, a value of 0 is not sent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"clv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int clv
    {
      get { return _clv; }
      set { _clv = value; }
    }
    private string _did = "";
    /// <summary>
    /// An empty device id equals the default and is therefore not sent; Package sets it from
    /// Util.GetDeviceId.
    /// </summary>
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"did", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string did
    {
      get { return _did; }
      set { _did = value; }
    }
    private long _login_time = default(long);
    /// <summary>
    /// Sent as a 64-bit varint; Package copies NetReq.m_login_time unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"login_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long login_time
    {
      get { return _login_time; }
      set { _login_time = value; }
    }
    private string _cmd = "";
    /// <summary>
    /// Holds NetReq.m_command, written by protobuf-net as UTF-8.
    /// </summary>
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"cmd", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string cmd
    {
      get { return _cmd; }
      set { _cmd = value; }
    }
    /// <summary>
    /// Created on demand by GetExtensionObject only when createIfMissing is true, and it stays null
    /// for messages without unknown fields.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// One parsed record from a server frame; decode adds each one to Package.m_response_list in
  /// record order. Fields 1–9 are required scalars.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ClientResponse")]
  public class ClientResponse : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Readonly and created up front, so the list is never null. protobuf-net fills repeated field
    /// 10 by adding items through the getter, which is why table_dom_data has no setter.
    /// </summary>
    private readonly System.Collections.Generic.List<TableDomData> _table_dom_data = new System.Collections.Generic.List<TableDomData>();
    
    private int _service_type;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"service_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int service_type
    {
      get { return _service_type; }
      set { _service_type = value; }
    }
    private int _ret_code;
    /// <summary>
    /// Carried per record, so one frame with several records can carry several codes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ret_code
    {
      get { return _ret_code; }
      set { _ret_code = value; }
    }
    private int _fresh_code;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"fresh_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int fresh_code
    {
      get { return _fresh_code; }
      set { _fresh_code = value; }
    }
    private uint _seq;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"seq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint seq
    {
      get { return _seq; }
      set { _seq = value; }
    }
    private uint _svr_seq;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"svr_seq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint svr_seq
    {
      get { return _svr_seq; }
      set { _svr_seq = value; }
    }
    private uint _game_time;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"game_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint game_time
    {
      get { return _game_time; }
      set { _game_time = value; }
    }
    private uint _cost_time;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"cost_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint cost_time
    {
      get { return _cost_time; }
      set { _cost_time = value; }
    }
    private uint _uid;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint uid
    {
      get { return _uid; }
      set { _uid = value; }
    }
    private int _sid;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"sid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sid
    {
      get { return _sid; }
      set { _sid = value; }
    }
    /// <summary>
    /// Has no IsRequired or DefaultValue: an empty list writes nothing, and each element is a
    /// nested length-delimited TableDomData message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10, Name=@"table_dom_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<TableDomData> table_dom_data
    {
      get { return _table_dom_data; }
    }
  
    /// <summary>
    /// Uses the same lazy extension storage as ClientRequest, so unknown response fields are kept
    /// rather than dropped.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
