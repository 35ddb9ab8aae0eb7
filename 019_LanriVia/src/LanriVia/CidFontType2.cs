namespace LanriVia
{
    /// <summary>Font subtype; the member name is written as the PDF name</summary>
    internal enum CidFontType2
    {
        Type1,
        TrueType,
        Type0
    }
}
