namespace LanriVia
{
    internal interface IPdfLayer
    {
    }
}
