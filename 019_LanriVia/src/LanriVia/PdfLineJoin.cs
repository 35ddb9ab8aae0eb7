namespace LanriVia
{
    /// <summary>Line join style; the value is written as the PDF operand, None means unset</summary>
    internal enum PdfLineJoin
    {
        None = -1,
        Miter = 0,
        Default = Miter,
        Round = 1,
        Bevel = 2
    }
}
