namespace LanriVia
{
    /// <summary>Which paint operator closes a path</summary>
    internal enum StrokeDefaults
    {
        Default,
        FillAndStroke,
        FillStroke
    }
}
