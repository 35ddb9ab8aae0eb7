using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A 24-bit pixel in the byte order of a bitmap (blue, green, red)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Bgr24Pixel
    {
        public byte Blue;
        public byte Green;
        public byte Red;
    }
}
