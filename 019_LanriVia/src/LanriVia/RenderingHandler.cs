namespace LanriVia
{
    /// <summary>Called when a repeated canvas is rendered on a page</summary>
    internal delegate void RenderingHandler(PdfState state);
}
