namespace ProtoBuf
{
    /// <summary>
    /// Opaque handle; only this assembly can create one or read its value.
    /// </summary>
    public struct SubItemToken
    {
        internal readonly int value;
        internal SubItemToken(int value)
        {
            this.value = value;
        }
    }
}
