namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
    }
}
