/*
 * Wraps a repeating canvas as a document footer, keeping the owning document, the canvas and its
 * content.
 */
namespace DradaVexPdf
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfDocumentFooter : PdfRepeatCanvas
	{
		internal PdfDocumentFooter(PdfDocument doc, LanriVia.RepeatingCanvas2 doc2)
		{
			Document2 = doc;
			Core = doc2;
			Engine = doc2.Content();
		}
	}
}
