namespace LanriVia
{
    internal interface CanvasContainer
    {
    }
}
