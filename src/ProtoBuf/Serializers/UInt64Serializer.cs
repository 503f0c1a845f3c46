using System;


namespace ProtoBuf.Serializers
{
    sealed class UInt64Serializer : IProtoSerializer
    {
        public UInt64Serializer(ProtoBuf.Meta.TypeModel model) { }
        static readonly Type expectedType = typeof(ulong);
        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }
        public Type ExpectedType { get { return expectedType; } }
        /// <summary>
        /// The old value is never used, as RequiresOldValue reports.
        /// </summary>
        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt64();
        }
        /// <summary>
        /// Write unboxes, so the value must be a boxed ulong; any other numeric type throws.
        /// </summary>
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt64((ulong)value, dest);
        }
    }
}
