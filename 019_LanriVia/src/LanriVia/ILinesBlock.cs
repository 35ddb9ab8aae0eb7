namespace LanriVia
{
    internal interface ILinesBlock
    {
    }
}
