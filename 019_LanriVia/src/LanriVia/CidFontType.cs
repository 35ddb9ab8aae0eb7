namespace LanriVia
{
    /// <summary>Descendant font subtype; the member name is written as the PDF name</summary>
    internal enum CidFontType
    {
        CIDFontType2,
        Type0,
        Type2
    }
}
