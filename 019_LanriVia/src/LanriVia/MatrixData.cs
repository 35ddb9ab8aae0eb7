namespace LanriVia
{
    internal struct MatrixData
    {
    }
}
