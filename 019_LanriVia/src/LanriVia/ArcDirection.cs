namespace LanriVia
{
    /// <summary>GDI arc drawing direction</summary>
    internal enum ArcDirection
    {
        CounterClockwise = 1,
        Clockwise = 2
    }
}
