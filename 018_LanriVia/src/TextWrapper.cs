using DradaVexPdf;

namespace LanriVia
{
	internal class TextWrapper : ControlWrapper
	{
		internal ICaption source;

		internal TextWrapper(ICaption element) : base(element)
		{
			this.source = element;
		}

		internal static TextWrapper Wrap(ICaption element)
		{
			if (element != null)
			{
				return new TextWrapper(element);
			}
			int num = 12;
			throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
		}
	}
}
