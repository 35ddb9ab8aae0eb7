namespace LanriVia
{
    internal struct Rgb24Pixel
    {
    }
}
