using System;

namespace ProtoBuf.Serializers
{
    sealed class UInt32Serializer : IProtoSerializer
    {
        public UInt32Serializer(ProtoBuf.Meta.TypeModel model) { }
        static readonly Type expectedType = typeof(uint);
        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }
        public Type ExpectedType { get { return expectedType; } }
        /// <summary>
        /// The old value is never used, as RequiresOldValue reports.
        /// </summary>
        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt32();
        }
        /// <summary>
        /// Write unboxes, so the value must be a boxed uint; a boxed int or long throws.
        /// </summary>
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt32((uint)value, dest);
        }
    }
}
