using DradaVexPdf;
using System.Drawing;

namespace LanriVia
{
	internal class TimesBoldFont : CanvasElement2
	{
		public override float GetLineHeight()
		{
			return 1.153f * GetFontSize();
		}
		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.TimesBold;
		}
		public override string GetFontResourceKey()
		{
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", 12);
		}
		protected internal override float GetAscender()
		{
			return 0.935f * GetFontSize();
		}
		protected internal override float GetDescender()
		{
			return -0.218f * GetFontSize();
		}
		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}
		public TimesBoldFont()
			: base(BuiltInFont.TimesBold)
		{
		}
		public override Font CreateFont()
		{
			return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), GetFontSize(), FontStyle.Bold);
		}
	}
}
