using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// The PdfActionBase class represents a base class for implementing actions to be performed in a PDF document.
	/// For specific types of actions use one of the derived classes.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public abstract class PdfActionBase
	{
		internal LanriVia.ActionCore Implementation;

		/// <summary>
		/// Creates a new PdfActionBase object.
		/// </summary>
		protected PdfActionBase()
		{
		}
	}
}
