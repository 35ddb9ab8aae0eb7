using System.Drawing;

namespace LanriVia
{
    /// <summary>Writes a text placeholder of a repeated canvas at a point of the page</summary>
    internal delegate void ContentWriterB(PointF location, string text, FontHandle font, RenderContext context, RectangleF clipBounds);
}
