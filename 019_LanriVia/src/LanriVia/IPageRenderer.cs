namespace LanriVia
{
    /// <summary>
    /// A form field read from a loaded document whose appearance is built when its page ends
    /// </summary>
    internal interface IPageRenderer
    {
        bool IsReady { get; }

        void BuildChildren(ElementWalker walker);
    }
}
