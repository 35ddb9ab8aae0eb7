using System.Runtime.InteropServices;
using System.Drawing;

namespace DradaVexPdf
{
	//-----------------------------------------------------------------------------------
	
	/// <summary>
	/// Defines an interactive form button form field. A form field can be added to the PDF page using form element, see PdfFormElement class. You cannot instantiate this class directly, only using PdfForm and PdfFormElements class methods..
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFormButton: PdfFormField
	{
		internal LanriVia.ButtonImpl FormCore;

		internal PdfFormButton(LanriVia.ButtonImpl formObj): base(formObj)
		{
			this.FormCore = formObj;
		}
		
		internal static PdfFormButton Create(LanriVia.ButtonImpl formObj)
		{
			//we need the form button object
			if(formObj == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			//create the form button
			return new PdfFormButton(formObj);
		}

		//-----------------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the text that defines the form button. The button text is centered in the form button area.
		/// </summary>
		public string Text { get { return FormCore.GetText(); } set { try{ FormCore.SetText(value); }catch{ throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)); } } }
		
		/// <summary>
		/// Gets or sets the font used for the form button text.
		/// </summary>
		public PdfFont Font { get { try{ return PdfFont.Create(FormCore.GetFont()); }catch{ throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)); } } 
			set { try{ FormCore.SetFont(value.implementation); }catch{ throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)); } } }
	}

	//-----------------------------------------------------------------------------------
}
