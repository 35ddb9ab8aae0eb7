using System.Drawing;

namespace LanriVia
{
    internal class CourierBoldObliqueFont : CanvasElement2
    {
        public CourierBoldObliqueFont()
            : base(BuiltInFont.CourierBoldOblique)
        {
        }

        public override int[] GetCharWidthTable()
        {
            return GlyphWidths.Courier;
        }

        public override Font CreateFont()
        {
            return new Font("Courier", GetFontSize(), FontStyle.Bold | FontStyle.Italic);
        }

        public override string GetFontResourceKey()
        {
            return "Courier";
        }

        protected internal override float GetDescender()
        {
            return -0.25f * GetFontSize();
        }

        protected internal override float GetAscender()
        {
            return 0.801f * GetFontSize();
        }

        protected internal override float GetSpaceWidth()
        {
            return 0f;
        }

        /// <summary>
        /// Line height as 1.051 * GetFontSize()
        /// </summary>
        public override float GetLineHeight()
        {
            return 1.051f * GetFontSize();
        }
    }
}
