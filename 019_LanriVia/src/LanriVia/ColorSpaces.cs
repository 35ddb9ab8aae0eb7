namespace LanriVia
{
    /// <summary>Device colour space; the member name is written as the PDF name</summary>
    internal enum ColorSpaces
    {
        DeviceRGB,
        DeviceGray
    }
}
