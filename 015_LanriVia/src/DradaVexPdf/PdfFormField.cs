#pragma warning disable 1591

namespace DradaVexPdf
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfFormField
	{
        internal LanriVia.NativeFormField nativeField;

        internal PdfFormField(LanriVia.NativeFormField formFieldImplementation)
        {
            this.nativeField = formFieldImplementation;
        }

		/// <summary>
		/// Sets the form field action
		/// </summary>
		public PdfActionBase Action {
			set
			{
				try
				{
					nativeField.GetActionHolder().SetAction(value.NativeAction);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 9));
				}
			}
		}

		/// <summary>
		/// Gets or sets the form field name
		/// </summary>
		public string Name {
			get
			{
				return this.nativeField.GetName();
			}
			set
			{
				try
				{
					this.nativeField.SetName(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 15));
				}
			}
		}

		/// <summary>
		/// Gets or sets the form field value
		/// </summary>
		public object Value {
			get
			{
				return nativeField.GetValue();
			}
			set
			{
				try
				{
					nativeField.SetValue(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 4));
				}
			}
		}

		/// <summary>
		/// Gets or sets the form field default value
		/// </summary>
		public object DefaultValue {
			get
			{
				return nativeField.GetDefaultValue();
			}
			set
			{
				try
				{
					nativeField.SetDefaultValue(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 12));
				}
			}
		}

        /// <summary>
        /// Indicates if the form field is read only
        /// </summary>
        public bool ReadOnly
		{
			get
			{
				return this.nativeField.GetReadOnly();
			}
			set
			{
				try
				{
					this.nativeField.SetReadOnly(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 16));
				}
			}
        }

		/// <summary>
		/// Gets or sets the required state of the form field
		/// </summary>
		public bool Required
		{
			get
			{
				return this.nativeField.GetRequired();
			}
			set
			{
				try
				{
					this.nativeField.SetRequired(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 18));
				}
			}
		}

		/// <summary>
		/// Gets or sets the export state of the form field
		/// </summary>
		public bool Export
		{
			get
			{
				return this.nativeField.GetExport();
			}
			set
			{
				try
				{
					this.nativeField.SetExport(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 3));
				}
			}
		}

		/// <summary>
		/// Gets or sets the form field tooltip
		/// </summary>
		public string ToolTip
		{
			get
			{
				return this.nativeField.GetToolTip();
			}
			set
			{
				try
				{
					this.nativeField.SetToolTip(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 2));
				}
			}
		}

		/// <summary>
		/// Gets or sets the form field style (border, background and text) information
		/// </summary>
		public PdfFormFieldStyle Style
		{
			get
			{
				return PdfFormFieldStyle.FromImplementation(nativeField.GetStyle());
			}
			set
			{
				try
				{
					nativeField.SetStyle(value.StyleImpl);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 15));
				}
			}
		}

        /// <summary>
        /// Gets or sets the form field bounding rectangle in Pdf coordinate system
        /// </summary>
        public System.Drawing.RectangleF BoundingRectangle
        {
            get
            {
                return this.nativeField.GetBoundingRectangle();
            }
            set
            {
                try
                {
                    this.nativeField.SetBoundingRectangle(value);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 14));
                }
            }
        }

		/// <summary>
		/// Gets or sets if the form field is uneditable in PDF viewer
		/// </summary>
        public bool Flatten {
            get
            {
                return this.nativeField.GetFlatten();
            }
            set
            {
                try
                {
                    this.nativeField.SetFlatten(value);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("BaseConvertPdf", 0));
                }
            }
		}
	}
}
