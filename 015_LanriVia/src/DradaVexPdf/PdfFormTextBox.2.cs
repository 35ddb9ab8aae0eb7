using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// The PdfFormTextBox class represents a text box form field in an interactive form in a PDF document
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFormTextBox : PdfFormField
	{
		internal LanriVia.TextBoxCore textBoxImpl;

		internal PdfFormTextBox(LanriVia.TextBoxCore textBox): base(textBox)
		{
			textBoxImpl = textBox;
		}

		internal static PdfFormTextBox FromImplementation(LanriVia.TextBoxCore textBox)
		{
			if(textBox == null)
				throw new DradaVexPdfException("Failed to get text box.");

			return new PdfFormTextBox(textBox);
		}

		/// <summary>
		/// Gets and sets the text content of the text box.
		/// </summary>
		public string Text
		{
			get { return textBoxImpl.GetText(); }
			set 
			{ 
				try
				{
					textBoxImpl.SetText(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the text for the text box.");
				}
			}
		}

		/// <summary>
		/// Gets and sets the font used to display the text content in the text box 
		/// </summary>
		public PdfFont Font
		{
			get
			{
				PdfFont font;
				try
				{
					font = PdfFont.FromImplementation(textBoxImpl.GetFont());
				}
				catch
				{
					throw new DradaVexPdfException("Failed to get the font the text box.");
				}
				return font;
			}
			set
			{
				try
				{
					textBoxImpl.SetFont(value.fontImpl);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set a new font for the text box");
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag specifying whether the contents of the text box are multiline
		/// </summary>
		public bool IsMultiLine
		{
			get { return textBoxImpl.GetMultiLine(); }
			set 
			{
				try
				{
					textBoxImpl.SetMultiLine(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the multiline flag for the text box");
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag specifying whether the contents of the text box are a password that will not be viewable
		/// </summary>
		public bool IsPassword
		{
			get { return textBoxImpl.GetPassword(); }
			set
			{
				try
				{
					textBoxImpl.SetPassword(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the password flag for the text box");
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum length in bytes of the field’s data in the UTF-8 representation.
		/// </summary>
		public int MaxLength
		{
			get { return textBoxImpl.GetMaxLength(); }
			set
			{
				try
				{
					textBoxImpl.SetMaxLength(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the maximum length for the text box");
				}
			}
		}
	}
}
