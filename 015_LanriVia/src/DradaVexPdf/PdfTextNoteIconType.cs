namespace DradaVexPdf
{
    /// <summary>
    /// Text note icon type enumeration; for more details, please refer to the Adobe "PDF Reference 1.7" document, section 8.4.5
    /// </summary>
    public enum PdfTextNoteIconType
    {
        Comment,
        Check,
        Circle,
        Cross,
        CrossHairs,
        Help,
        Insert,
        Key,
        NewParagraph,
        Note,
        Paragraph,
        Star,
        UpArrow,
        UpLeftArrow
    }
}
