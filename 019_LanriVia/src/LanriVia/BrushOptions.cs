namespace LanriVia
{
    /// <summary>Optional data flags of an EMF+ brush (BrushData flags)</summary>
    [System.Flags]
    internal enum BrushOptions
    {
        None = 0,
        Path = 0x01,
        Transform = 0x02,
        PresetColors = 0x04,
        BlendFactorsH = 0x08,
        BlendFactors = BlendFactorsH,
        BlendFactorsV = 0x10,
        FocusScales = 0x40,
        IsGammaCorrected = 0x80
    }
}
