namespace LanriVia
{
    internal abstract class RenderBase
    {
    }
}
