namespace LanriVia
{
    /// <summary>GDI text alignment flags (TA_*)</summary>
    [System.Flags]
    internal enum BrushRecord
    {
        Left = 0,
        Top = 0,
        Right = 2,
        Center = 6,
        Bottom = 8,
        Baseline = 24
    }
}
