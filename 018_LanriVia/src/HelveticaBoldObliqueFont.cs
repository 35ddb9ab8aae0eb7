using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class HelveticaBoldObliqueFont : FontBase
	{
		public override float LineHeight()
		{
			return 1.19f * GetFontSize();
		}

		public override int[] GetWidthTable()
		{
			return FontWidthTables.HelveticaBoldWidths;
		}

		public override string GetName()
		{
			return PdfDocumentControl.DecryptString("", 0);
		}

		protected internal override float Ascender()
		{
			return 0.962f * GetFontSize();
		}

		protected internal override float Descender()
		{
			return -0.228f * GetFontSize();
		}

		protected internal override float SpaceWidth()
		{
			return 0f;
		}

		public HelveticaBoldObliqueFont()
			: base(StandardFont.HelvetivaBoldOblique)
		{
		}

		public override Font CreateFont()
		{
			return new Font(PdfDocumentControl.DecryptString("", 0), GetFontSize(), FontStyle.Bold | FontStyle.Italic);
		}
	}
}
