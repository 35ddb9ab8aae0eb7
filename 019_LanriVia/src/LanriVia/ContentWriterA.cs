using System.Drawing;

namespace LanriVia
{
    /// <summary>Writes a text placeholder of a repeated canvas in a rectangle of the page</summary>
    internal delegate string ContentWriterA(RectangleF bounds, string text, FontHandle font, RenderContext context, RectangleF clip);
}
