namespace LanriVia
{
    /// <summary>Meaning of the colour table of a device-independent bitmap (DIB_RGB_COLORS, DIB_PAL_COLORS)</summary>
    internal enum PaintKind
    {
        RgbColors = 0,
        PalColors = 1
    }
}
