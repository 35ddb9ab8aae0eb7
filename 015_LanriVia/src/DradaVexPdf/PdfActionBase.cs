using LanriVia;

namespace DradaVexPdf
{
	//
	// Represents a base class for PDF actions.
	//
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public abstract class PdfActionBase
	{
		internal LanriVia.EntryStyle NativeAction;

		protected PdfActionBase()
		{
		}
	}
}
