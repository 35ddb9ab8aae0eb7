using DradaVexPdf;
using System.Drawing;

namespace LanriVia
{
	internal class TimesBoldItalicFont : CanvasElement2
	{
		public override float GetLineHeight()
		{
			return 1.1389999f * GetFontSize();
		}
		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.TimesBoldItalic;
		}
		public override string GetFontResourceKey()
		{
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", 16);
		}
		protected internal override float GetAscender()
		{
			return 0.921f * GetFontSize();
		}
		protected internal override float GetDescender()
		{
			return -0.218f * GetFontSize();
		}
		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}
		public TimesBoldItalicFont()
			: base(BuiltInFont.TimesBoldItalic)
		{
		}
		public override Font CreateFont()
		{
			return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), GetFontSize(), FontStyle.Bold | FontStyle.Italic);
		}
	}
}
