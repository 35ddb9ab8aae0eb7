using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    /// <summary>
    /// This class represents the non embedded standard ZapfDingbats type1 font.
    /// </summary>
    internal class ZapfDingbatsFont : CanvasSection
    {
        /// <summary>
        /// Gets the Ascent font metric value
        /// </summary>
        /// <returns></returns>
        public override float Ascent()
        {
            return 0.963f * base.GetFontSize();
        }

        /// <summary>
        /// Gets the glyph widths of the font
        /// </summary>
        /// <returns></returns>
        public override int[] GlyphWidths()
        {
            return FontTables.ZapfDingbatsWidths;
        }

        /// <summary>
        /// Gets the font base name
        /// </summary>
        /// <returns></returns>
        public override string FontName()
        {
            return "ZapfDingbats";
        }

        /// <summary>
        /// Gets the Descent font metric value
        /// </summary>
        /// <returns></returns>
        protected internal override float Descent()
        {
            return  0.820f * base.GetFontSize();
        }

        /// <summary>
        /// Gets the UnderlinePosition font metric value
        /// </summary>
        /// <returns></returns>
        protected internal override float UnderlinePosition()
        {
            return  -0.143f * base.GetFontSize();
        }

        /// <summary>
        /// Gets the UnderlineThickness font metric value
        /// </summary>
        /// <returns></returns>
        protected internal override float UnderlineThickness()
        {
            return 0f;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ZapfDingbatsFont()
            : base(StandardFontCode.ZapfDingbats)
        {
        }

        /// <summary>
        /// Gets a GDI+ font to be used for metrics
        /// </summary>
        /// <returns></returns>
        public override Font GetFont()
        {
            return new Font("ZapfDingbats", base.GetFontSize(), FontStyle.Regular);
        }
    }
}
