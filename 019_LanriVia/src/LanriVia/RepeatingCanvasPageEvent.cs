namespace LanriVia
{
    internal class RepeatingCanvasPageEvent : PdfDictionary
    {
    }
}
