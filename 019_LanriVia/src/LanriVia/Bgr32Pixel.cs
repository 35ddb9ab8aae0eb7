using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A pixel of a 48 or 64 bits per pixel bitmap: 16 bits for each of blue, green and red
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Bgr32Pixel
    {
        public short Blue;
        public short Green;
        public short Red;
    }
}
