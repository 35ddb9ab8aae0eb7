using System;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Defines a form field in the converted PDF document
	/// </summary>
	public class PdfFormField
	{
		internal FormFieldImpl NativeField;

		/// <summary>
		/// This constructor is used internally from this component
		/// </summary>
		/// <param name="baseField">a reference to the native form field</param>
		internal PdfFormField(FormFieldImpl baseField)
		{
			NativeField = baseField;
		}

		/// <summary>
		/// Gets or sets the bounding rectangle of this form field in the page where this form field is defined
		/// </summary>
		public System.Drawing.RectangleF BoundingRectangle
		{
			get { return NativeField.Bounds; }
			set
			{
				try
				{
					NativeField.Bounds = value;
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Sets the action associated with this form field
		/// </summary>
		public PdfActionBase Action
		{
			set 
			{
				try
				{
					NativeField.Settings.SetCanvas(value.implementation); 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of this form field
		/// </summary>
		public string Name
		{
			get { return NativeField.FieldName; }
			set 
			{
				try
				{
					NativeField.FieldName = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets the current value of this form field
		/// </summary>
		public object Value
		{
			get { return NativeField.Value; }
			set
			{
				try
				{
					NativeField.Value = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets the default value of this form field 
		/// The default value is used when this form field is reset
		/// </summary>
		public object DefaultValue
		{
			get { return NativeField.DefaultValue; }
			set
			{
				try
				{
					NativeField.DefaultValue = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the value of this form field is read only and can not be set by the user
		/// </summary>
		public bool ReadOnly
		{
			get { return NativeField.IsLocked; }
			set
			{ 
				try
				{
					NativeField.IsLocked = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the user must set a value with this form field before submiting the form
		/// </summary>
		public bool Required
		{
			get { return NativeField.IsVisible; }
			set
			{
				try
				{
					NativeField.IsVisible = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if this field is exported when the form is submited
		/// </summary>
		public bool Export
		{
			get { return NativeField.IsPrintable; }
			set
			{
				try
				{
					NativeField.IsPrintable = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets a tooltip to be displayed for this form field
		/// </summary>
		public string ToolTip
		{
			get { return NativeField.AppearanceText; }
			set
			{
				try
				{
					NativeField.AppearanceText = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				} 
			}
		}

		/// <summary>
		/// Gets or sets the style of this form field
		/// </summary>
		public PdfFormFieldStyle Style
		{
			get { return PdfFormFieldStyle.Wrap(NativeField.Style); }
			set 
			{
				try
				{
					NativeField.Style = value.styleImpl; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if this field is flattened when the PDF document is saved
		/// </summary>		
		public bool Flatten
		{
			get { return NativeField.IsAbsolute; }
			set
			{
				try
				{
					NativeField.IsAbsolute = value; 
				}
				catch
				{
					throw new DradaVexPdfException("Bug");
				}
			}
		}
	}

	/// <summary>
	/// Defines a peculiar type of form field - the check box type
	/// </summary>
	public class PdfFormCheckBox : PdfFormField
	{
		internal FormCheckBoxNative NativeCheckBox;

		internal PdfFormCheckBox(FormCheckBoxNative checkBox)
			: base(checkBox)
		{
			NativeCheckBox = checkBox;
		}

		internal static PdfFormCheckBox Create(FormCheckBoxNative checkBox)
		{
			if (checkBox == null)
			{
				throw new DradaVexPdfException("Bug");
			}
			return new PdfFormCheckBox(checkBox);
		}

		/// <summary>
		/// Gets or sets a value indicating if this form field is checked
		/// </summary>
		public bool Checked
		{
			get
			{
				return NativeCheckBox.GetIsLocked();
			}
			set
			{
				NativeCheckBox.SetIsLocked(value);
			}
		}
	}
}
