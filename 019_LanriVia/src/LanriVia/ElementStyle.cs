namespace LanriVia
{
    internal class ElementStyle
    {
    }
}
