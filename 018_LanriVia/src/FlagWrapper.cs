using DradaVexPdf;

namespace LanriVia
{
	internal class FlagWrapper : ControlWrapper
	{
		internal ITextElement source;

		internal FlagWrapper(ITextElement element) : base(element)
		{
			this.source = element;
		}

		internal static FlagWrapper Wrap(ITextElement element)
		{
			if (element != null)
			{
				return new FlagWrapper(element);
			}
			int num = 3;
			throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
		}

		public void SetMarked(bool value)
		{
			this.source.ᣠ(value);
		}
	}
}
