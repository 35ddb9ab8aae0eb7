namespace LanriVia
{
    /// <summary>
    /// The child items of an outline entry; PageList holds them
    /// </summary>
    internal interface CanvasContainer
    {
        EnumeratedItem Add(EnumeratedItem page);

        IItemCursor GetEnumerator3();
    }
}
