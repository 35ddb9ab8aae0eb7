namespace LanriVia
{
    /// <summary>State of a form field appearance while it is loaded from the document</summary>
    internal enum LoadStatus
    {
        Initial,
        Pending,
        Loaded,
        Partial,
        Overlay,
        Block,
        Unsupported,
        Reloaded,
        ᜁ,
        ᜂ,
        ᜄ,
        ᜅ,
        ᜇ
    }
}
