namespace LanriVia
{
    internal interface IPageRenderer
    {
    }
}
