namespace SymeRa.Xml2Prefab
{
    /// <summary>
    /// Where an Aim container sits inside its parent (RenderUtil.GetAlignPosition).
    /// </summary>
    public enum Anchor
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterCenter,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
