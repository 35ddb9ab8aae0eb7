namespace LanriVia
{
    internal struct Geometry
    {
    }
}
