using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// An extent as GDI and the metafile records hold it (SIZEL)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeSize
    {
        public int Width;
        public int Height;
    }
}
