using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a combo box type field in PDF form
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFormComboBox : PdfFormField
	{
		internal LanriVia.NativeFormField nativeField;

		internal PdfFormComboBox(LanriVia.NativeFormField impl)
			: base(impl)
		{
			nativeField = impl;
		}

		internal static PdfFormComboBox FromNative(LanriVia.NativeFormField impl)
		{
			if (impl == null)
				throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalCallingWrapperMethodPassingNull));

			return new PdfFormComboBox(impl);
		}
		

		/// <summary>
		/// Gets or sets if the field is editable
		/// </summary>
		public bool Editable
		{
			get
			{
				return nativeField.GetEditable();
			}

			set
			{
				try
				{
					nativeField.SetEditable(value);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}


		/// <summary>
		/// Gets or sets the list items (selectable values)
		/// </summary>
		public string[] ListItems
		{
			get
			{
				return nativeField.GetListItems();
			}

			set
			{
				nativeField.SetListItems(value);
			}
		}


		/// <summary>
		/// Gets or sets the font
		/// </summary>
		public PdfFont Font
		{
			get
			{
				try
				{
					return PdfFont.CreateInstance(nativeField.GetFont());
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalReadingImplPropertyFailure));
				}
			}

			set
			{
				try
				{
					nativeField.SetFont(value.fontImpl);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}


		/// <summary>
		/// Gets or sets the allow multiple selections value 
		/// </summary>
		public bool AllowMultiSelect
		{
			get
			{
				return nativeField.GetAllowMultiSelect();
			}

			set
			{
				try
				{
					nativeField.SetAllowMultiSelect(value);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}


		/// <summary>
		/// Gets or sets the sort items value
		/// </summary>
		public bool SortItems
		{
			get
			{
				return nativeField.GetSortItems();
			}

			set
			{
				try
				{
					nativeField.SetSortItems(value);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}


		/// <summary>
		/// Gets or sets the spell checking value
		/// </summary>
		public bool SpellChecking
		{
			get
			{
				return nativeField.GetSpellChecking();
			}

			set
			{
				try
				{
					nativeField.SetSpellChecking(value);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}


		/// <summary>
		/// Gets or sets the commit on selection changed value
		/// </summary>
		public bool CommitOnSelectionChanged
		{
			get
			{
				return nativeField.GetCommitOnSelChange();
			}

			set
			{
				try
				{
					nativeField.SetCommitOnSelChange(value);
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorSettingValue));
				}
			}
		}
	}
}
