namespace LanriVia
{
    /// <summary>Line cap style; the value is written as the PDF operand, None means unset</summary>
    internal enum PdfLineCap
    {
        None = -1,
        Butt = 0,
        Default = Butt,
        Round = 1,
        Square = 2
    }
}
