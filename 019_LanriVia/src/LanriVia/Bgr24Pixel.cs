namespace LanriVia
{
    internal struct Bgr24Pixel
    {
    }
}
