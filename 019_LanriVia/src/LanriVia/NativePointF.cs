namespace LanriVia
{
    internal struct NativePointF
    {
    }
}
