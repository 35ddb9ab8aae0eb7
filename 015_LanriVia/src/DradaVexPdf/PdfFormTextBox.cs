using LanriVia;
using System.IO;
using System.Drawing;

namespace DradaVexPdf
{
	//
	// Public API for PdfFormTextBox 
	//
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfFormTextBox : PdfFormField
	{
		internal LanriVia.NativeTextBox NativeTextBox;

		internal PdfFormTextBox(LanriVia.NativeTextBox impl)
			:base(impl)
		{
			this.NativeTextBox = impl;
		}

		//
		// Internal static method - creates a new PdfFormTextBox with a given impl
		//
		internal static PdfFormTextBox Wrap(LanriVia.NativeTextBox impl)
		{
			int sw = 6;
			if (impl == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
			}
			return new PdfFormTextBox(impl);
		}

		//
		// Gets/sets the text contained of this text box
		//
		public string Text
		{
			get
			{
				return NativeTextBox.GetText();
			}
			set
			{
				try
				{
					NativeTextBox.SetText(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
			}
		}

		//
		// Gets/sets the font for this text box
		//
		public PdfFont Font
		{
			get
			{
				PdfFont ret_val;
				int sw = 11;
				try
				{
					ret_val = PdfFont.Create(NativeTextBox.GetFont());
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
				}
				return ret_val;
			}
			set
			{
				int sw = 12;
				try
				{
					NativeTextBox.SetFont(value.implementation);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
				}
			}
		}

		//
		// Gets/sets a value indicating whether this text box is multi line
		//
		public bool IsMultiLine
		{
			get
			{
				return NativeTextBox.GetIsMultiLine();
			}
			set
			{
				try
				{
					NativeTextBox.SetIsMultiLine(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
				}
			}
		}

		//
		// Gets/sets a value indicating whether this is a password text box
		//
		public bool IsPassword
		{
			get
			{
				return NativeTextBox.GetIsPassword();
			}
			set
			{
				try
				{
					NativeTextBox.SetIsPassword(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
				}
			}
		}

		//
		// Gets/sets the maximum allowed length of the text box text
		//
		public int MaxLength
		{
			get
			{
				return NativeTextBox.GetMaxLength();
			}
			set
			{
				try
				{
					NativeTextBox.SetMaxLength(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
			}
		}
	}
}
