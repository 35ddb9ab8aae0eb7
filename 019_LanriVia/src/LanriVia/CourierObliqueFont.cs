using System.Drawing;

namespace LanriVia
{
    internal class CourierObliqueFont : CanvasElement2
    {
        public CourierObliqueFont()
            : base(BuiltInFont.CourierOblique)
        {
        }

        public override int[] GetCharWidthTable()
        {
            return GlyphWidths.Courier;
        }

        public override Font CreateFont()
        {
            return new Font("Courier", GetFontSize(), FontStyle.Italic);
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
            return 0.805f * GetFontSize();
        }

        protected internal override float GetSpaceWidth()
        {
            return 0f;
        }

        /// <summary>
        /// Line height as 1.055 * GetFontSize()
        /// </summary>
        public override float GetLineHeight()
        {
            return 1.0550001f * GetFontSize();
        }
    }
}
