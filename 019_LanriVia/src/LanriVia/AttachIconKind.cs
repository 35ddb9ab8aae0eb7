namespace LanriVia
{
    /// <summary>Icon of a file attachment annotation</summary>
    internal enum AttachIconKind
    {
        Paperclip,
        Pushpin
    }
}
