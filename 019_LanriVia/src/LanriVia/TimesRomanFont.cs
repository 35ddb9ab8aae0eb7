using DradaVexPdf;
using System.Drawing;

namespace LanriVia
{
	internal class TimesRomanFont : CanvasElement2
	{
		public override float GetLineHeight()
		{
			return 1.1159999f * GetFontSize();
		}
		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.TimesRoman;
		}
		public override string GetFontResourceKey()
		{
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", 7);
		}
		protected internal override float GetAscender()
		{
			return 0.898f * GetFontSize();
		}
		protected internal override float GetDescender()
		{
			return -0.218f * GetFontSize();
		}
		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}
		public TimesRomanFont()
			: base(BuiltInFont.TimesRoman)
		{
		}
		public override Font CreateFont()
		{
			return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), GetFontSize(), FontStyle.Regular);
		}
	}
}
