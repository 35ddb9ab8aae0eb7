namespace LanriVia
{
    internal delegate void RenderingHandler();
}
