using DradaVexPdf;
using System.Drawing;

namespace LanriVia
{
	internal class TimesItalicFont : CanvasElement2
	{
		public override float GetLineHeight()
		{
			return 1.1f * GetFontSize();
		}
		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.TimesItalic;
		}
		public override string GetFontResourceKey()
		{
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", 11);
		}
		protected internal override float GetAscender()
		{
			return 0.883f * GetFontSize();
		}
		protected internal override float GetDescender()
		{
			return -0.217f * GetFontSize();
		}
		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}
		public TimesItalicFont()
			: base(BuiltInFont.TimesItalic)
		{
		}
		public override Font CreateFont()
		{
			return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8), GetFontSize(), FontStyle.Italic);
		}
	}
}
