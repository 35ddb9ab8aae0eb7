namespace LanriVia
{
    internal class PdfOptions
    {
    }
}
