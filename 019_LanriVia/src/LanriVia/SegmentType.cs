namespace LanriVia
{
    /// <summary>Kind of a path segment</summary>
    internal enum SegmentType
    {
        Line,
        Bezier
    }
}
