namespace LanriVia
{
    /// <summary>Document page layout; the member name is written as the PDF name</summary>
    internal enum PageContent
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight
    }
}
