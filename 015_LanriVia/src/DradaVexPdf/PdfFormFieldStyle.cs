using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// This class provides methods to specify the properties, for fields used in a PDF document
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormFieldStyle
    {
        PdfFormFieldStyle()
        {
        }

        internal static PdfFormFieldStyle FromImplementation(LanriVia.ElementBase styleImpl)
        {
            if (styleImpl == null)
            {
                throw new DradaVexPdfException("A_0 parameter is null");
            }
            return new PdfFormFieldStyle() { StyleImpl = styleImpl };
        }

		/// <summary>
		/// Gets or sets the border style
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get
			{
				return LanriVia.PdfEnumConverter.ToPublicBorderStyle(StyleImpl.GetBorderStyle());
			}
			set
			{
				StyleImpl.SetBorderStyle(LanriVia.PdfEnumConverter.ToInternalBorderStyle(value));
			}
		}

		/// <summary>
		/// Gets or sets the background color
		/// </summary>
		public PdfColor BackColor
		{
			get
			{
				return new PdfColor(StyleImpl.GetBackColor());
			}
			set
			{
				StyleImpl.SetBackColor(value.colorValue);
			}
		}

		/// <summary>
		/// Gets or sets the fore color
		/// </summary>
		public PdfColor ForeColor
		{
			get
			{
				return new PdfColor(StyleImpl.GetForeColor());
			}
			set
			{
				StyleImpl.SetForeColor(value.colorValue);
			}
		}
				
		/// <summary>
		/// Gets or sets the border color
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				return new PdfColor(StyleImpl.GetBorderColor());
			}
			set
			{
				StyleImpl.SetBorderColor(value.colorValue);
			}
		}

        internal LanriVia.ElementBase StyleImpl;
	}
}
