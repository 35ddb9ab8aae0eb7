using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	//-----------------------------------------------------------------------------------
	
	/// <summary>
	/// Defines the header repeating canvas used in PDF page. The header canvas is added to the top of page and it can be easily configured if part of it is visible or scaled to a specified height. Inherits all PdfRepeatCanvas properties. You cannot instantiate this class directly, only using PdfDocument class methods.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocumentHeader: PdfRepeatCanvas
	{
		internal PdfDocumentHeader(PdfDocument parentDocument, LanriVia.RepeatingCanvas2 containerObject)
		{
			//set the references
			Document2 = parentDocument;
			this.Core = containerObject;
			//set the canvas object instance member
			Engine = containerObject.Content();
		}
	}

	//-----------------------------------------------------------------------------------
}
