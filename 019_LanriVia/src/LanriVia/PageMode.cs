namespace LanriVia
{
    /// <summary>Document page mode; the member name is written as the PDF name</summary>
    internal enum PageMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }
}
