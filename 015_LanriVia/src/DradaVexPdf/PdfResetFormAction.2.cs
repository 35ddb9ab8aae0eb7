using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// The PdfResetFormAction class represents an action after pressing a button in PDF document that resets the field values from an interactive PDF form to their default values.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfResetFormAction : PdfActionBase
	{
		internal LanriVia.ResetFormCore ResetImplementation;

		/// <summary>
		/// Gets or sets a flag specifying whether the fields are excluded or included as in the specified array
		/// </summary>
		public bool IncludeFields
		{
			get { return ResetImplementation.GetIncludeFields(); }
			set
			{
				try
				{
					ResetImplementation.SetIncludeFields(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the include fields flag for the reset form action.");
				}
			}
		}

		/// <summary>
		/// Gets or sets the array of field names to be excluded or included as specified by the IncludeFields flag.
		/// </summary>
		public PdfFormField[] Fields
		{
			get
			{
				LanriVia.PdfObjectBase[] _fields = ResetImplementation.GetFields();

				if (_fields == null)
					return null;

				PdfFormField[] fields = new PdfFormField[_fields.Length];
				try
				{
					for (int i = 0; i < _fields.Length; i++)
						fields[i] = new PdfFormField(_fields[i]);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to get the fields of the reset form action.");
				}

				return fields;
			}
			set
			{
				if (value == null)
					return;

				LanriVia.PdfObjectBase[] _fields = new LanriVia.PdfObjectBase[value.Length];
				try
				{
					for (int i = 0; i < value.Length; i++)
						_fields[i] = value[i].Impl;

					ResetImplementation.SetFields(_fields);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the fields of the reset form action.");
				}
			}
		}

		/// <summary>
		/// Creates a new PdfResetFormAction object
		/// </summary>
		public PdfResetFormAction()
		{
			try
			{
				ResetImplementation = LanriVia.PdfCanvas.CreateResetFormAction();
				Implementation = ResetImplementation;
			}
			catch
			{
				throw new DradaVexPdfException("Failed to initialize reset form action.");
			}
		}
	}
}
