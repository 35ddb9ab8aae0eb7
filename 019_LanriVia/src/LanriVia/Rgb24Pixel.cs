using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A pixel of a 32 bits per pixel bitmap in memory order: blue, green, red, then alpha, which the encoder leaves out
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Rgb24Pixel
    {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Alpha;
    }
}
