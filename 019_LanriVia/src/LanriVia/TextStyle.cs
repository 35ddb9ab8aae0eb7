namespace LanriVia
{
    /// <summary>Kind of a font in the document</summary>
    internal enum TextStyle
    {
        None,
        Standard,
        TrueType,
        TrueTypeEmbedded,
        Cjk
    }
}
