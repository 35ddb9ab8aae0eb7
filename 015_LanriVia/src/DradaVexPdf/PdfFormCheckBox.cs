#pragma warning disable 1591

namespace DradaVexPdf
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfFormCheckBox : PdfFormField
	{
		internal LanriVia.CheckBoxImpl nativeCheckBox;

		internal PdfFormCheckBox(LanriVia.CheckBoxImpl formCheckBoxImplementation) : base(formCheckBoxImplementation)
		{
			this.nativeCheckBox = formCheckBoxImplementation;
		}

		/// <summary>
		/// Creates a PdfFormCheckBox from its implementation
		/// </summary>
		/// <param name="formCheckBoxImplementation">PdfFormCheckBox implementation object</param>
		/// <returns>PdfFormCheckBox instance</returns>
		internal static PdfFormCheckBox Wrap(LanriVia.CheckBoxImpl formCheckBoxImplementation)
		{
			if (formCheckBoxImplementation == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 15));

			return new PdfFormCheckBox(formCheckBoxImplementation);
		}

		/// <summary>
		/// Gets or sets if the check box is checked
		/// </summary>
		public bool Checked
		{
			get
			{
				return this.nativeCheckBox.GetChecked();
			}
			set
			{
				this.nativeCheckBox.SetChecked(value);
			}
		}
	}
}
