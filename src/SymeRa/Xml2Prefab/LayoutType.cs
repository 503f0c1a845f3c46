namespace SymeRa.Xml2Prefab
{
    /// <summary>
    /// How RenderUtil lays out a RenderContainer: Auto flows into the next free slot, Aim sits at its
    /// anchor (m_align), Extend is sized around the container's last child plus its borders, and
    /// BodyExtend marks nodes collected by GetTransformListWithBodyExt.
    /// </summary>
    public enum LayoutType
    {
        Auto,
        Aim,
        Extend,
        BodyExtend
    }
}
