namespace LanriVia
{
    /// <summary>Where a repeated canvas is anchored on its page</summary>
    internal enum CanvasAction
    {
        None,
        Header,
        Footer,
        Top,
        Bottom,
        Left,
        Right
    }
}
