using DradaVexPdf;

namespace LanriVia
{
	internal class ObjectWrapper : ControlWrapper
	{
		internal IListElement source;

		internal ObjectWrapper(IListElement element) : base(element)
		{
			this.source = element;
		}

		internal static ObjectWrapper Wrap(IListElement element)
		{
			if (element != null)
			{
				return new ObjectWrapper(element);
			}
			int num = 7;
			throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
		}
	}
}
