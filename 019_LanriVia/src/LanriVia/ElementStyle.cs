namespace LanriVia
{
    /// <summary>
    /// The border style and the brushes a form field is drawn with
    /// </summary>
    internal interface ElementStyle
    {
        InternalBorderStyle GetFont();

        void SetFont(InternalBorderStyle font);

        PdfColor2 GetFillBrush();

        void SetFillBrush(PdfColor2 fillBrush);

        PdfColor2 GetStrokeBrush();

        void SetStrokeBrush(PdfColor2 strokeBrush);

        PdfColor2 GetShadowBrush();

        void SetShadowBrush(PdfColor2 shadowBrush);
    }
}
