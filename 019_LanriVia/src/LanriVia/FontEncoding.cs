namespace LanriVia
{
    /// <summary>Font encoding; the member name is written as the PDF name</summary>
    internal enum FontEncoding
    {
        Unknown,
        WinAnsiEncoding,
        IdentityH
    }
}
