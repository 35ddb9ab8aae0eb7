using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// A surface that elements are laid out on: a page or a template canvas, with its size, margins and painter
    /// </summary>
    internal interface BitmapData2
    {
        SizeF GetBoxSize();
        CanvasContent GetPainter();
        PdfPageDictionary GetChildLayout();
        void SetChildLayout(PdfPageDictionary layout);
        float GetLeftOffset();
        float GetTopOffset();
        float GetRightOffset();
        float GetBottomOffset();
        RepeatingCanvasCollection GetLayoutItems();
        BitmapData2 FindPageElement(bool createNew);
    }
}
