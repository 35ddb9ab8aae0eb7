using System.Drawing;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class DingbatsFont : CanvasElement2
	{
		[SpecialName]
		public override float GetLineHeight()
		{
			return 0.963f * GetFontSize();
		}

		[SpecialName]
		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.ZapfDingbats;
		}

		[SpecialName]
		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
		}

		[SpecialName]
		protected internal override float GetAscender()
		{
			return 0.82f * GetFontSize();
		}

		[SpecialName]
		protected internal override float GetDescender()
		{
			return -0.143f * GetFontSize();
		}

		[SpecialName]
		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public DingbatsFont()
			: base(BuiltInFont.ZapfDingbats)
		{
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), GetFontSize(), FontStyle.Regular);
		}
	}
}
