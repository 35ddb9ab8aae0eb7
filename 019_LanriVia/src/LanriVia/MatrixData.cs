using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A world transform as GDI and the metafile records hold it (XFORM)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MatrixData
    {
        public float M11;
        public float M12;
        public float M21;
        public float M22;
        public float Dx;
        public float Dy;
    }
}
