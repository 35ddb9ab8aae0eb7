namespace LanriVia
{
    /// <summary>Brush types of an EMF+ brush object</summary>
    internal enum BrushKind
    {
        Solid = 0,
        Hatch = 1,
        Texture = 2,
        PathGradient = 3,
        LinearGradient = 4
    }
}
