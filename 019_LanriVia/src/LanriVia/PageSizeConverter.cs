using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal class PageSizeConverter
    {
        public static SizeF ToSizeF(PdfPageSize pageSize)
        {
            return new SizeF(pageSize.Width, pageSize.Height);
        }
    }
}
