namespace DradaVexPdf
{
    /// <summary>
    /// The base class for PDF document objects
    /// </summary>
    public abstract class PdfObject
    {
        internal abstract PdfLayoutInfo LayoutObject(PdfCanvas canvas);
    }
}
