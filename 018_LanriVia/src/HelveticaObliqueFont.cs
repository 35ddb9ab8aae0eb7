using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class HelveticaObliqueFont : FontBase
	{
		public override float LineHeight()
		{
			return 1.156f * GetFontSize();
		}

		public override int[] GetWidthTable()
		{
			return FontWidthTables.HelveticaWidths;
		}

		public override string GetName()
		{
			return PdfDocumentControl.DecryptString("", 16);
		}

		protected internal override float Ascender()
		{
			return 0.931f * GetFontSize();
		}

		protected internal override float Descender()
		{
			return -0.225f * GetFontSize();
		}

		protected internal override float SpaceWidth()
		{
			return 0f;
		}

		public HelveticaObliqueFont()
			: base(StandardFont.HelveticaOblique)
		{
		}

		public override Font CreateFont()
		{
			return new Font(PdfDocumentControl.DecryptString("", 9), GetFontSize(), FontStyle.Italic);
		}
	}
}
