using System;


namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Write unboxes, so the value must be a boxed ushort; any other boxed integer type throws
    /// InvalidCastException.
    /// </summary>
    class UInt16Serializer : IProtoSerializer
    {
        public UInt16Serializer(ProtoBuf.Meta.TypeModel model) { }
        static readonly Type expectedType = typeof(ushort);
        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }
        public virtual Type ExpectedType { get { return expectedType; } }
        /// <summary>
        /// The incoming value is ignored, as RequiresOldValue reports.
        /// </summary>
        public virtual object Read(object value, ProtoReader source)
        {
            return source.ReadUInt16();
        }
        public virtual void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt16((ushort)value, dest);
        }
    }
}
