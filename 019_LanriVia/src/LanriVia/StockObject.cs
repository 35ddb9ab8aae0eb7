namespace LanriVia
{
    /// <summary>GDI stock objects (GetStockObject indexes)</summary>
    internal enum StockObject
    {
        WhiteBrush = 0,
        BlackPen = 7,
        DefaultGuiFont = 17,
        DcBrush = 18,
        DcPen = 19
    }
}
