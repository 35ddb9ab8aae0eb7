using System.Collections;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// A collection of PDF form fields
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFormFieldsCollection : IEnumerable
	{
		private class FieldEnumerator : IEnumerator
		{
			//Fields
			private PdfFormFieldsCollection editableFieldsCollection;
			private IEnumerator iEnumImpl;

			//Constructor
			public FieldEnumerator(PdfFormFieldsCollection formFieldsCollection)
			{
				editableFieldsCollection = formFieldsCollection;
				try
				{
					iEnumImpl = formFieldsCollection.editableFieldsCollection.wrappedConverterImpl.GetEditableDocument().GetFieldsEnumerator();
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalCallingWrapperMethodPassingNull));
				}
			}

			public bool MoveNext()
			{
				try
				{
					return iEnumImpl.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalReadingImplPropertyFailure));
				}
			}

			public void Reset()
			{
				try
				{
					iEnumImpl.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalReadingImplPropertyFailure));
				}
			}

			public object Current
			{
				get
				{
					try
					{
						return new PdfFormField((LanriVia.PdfObjectBase)iEnumImpl.Current);
					}
					catch
					{
						throw new DradaVexPdfException(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorInternalReadingImplPropertyFailure));
					}
				}
			}
		}

		//Fields
		private PdfForm editableFieldsCollection;

		//Constructor
		internal PdfFormFieldsCollection(PdfForm formFieldsCollection)
		{
			editableFieldsCollection = formFieldsCollection;
		}

		//Methods
		/// <summary>
		/// Returns an enumerator to iterate through the form fields collection
		/// </summary>
		/// <returns>An enumerator to iterate through PDF form field</returns>
		public IEnumerator GetEnumerator()
		{
			return new FieldEnumerator(this);
		}


		//Properties
		/// <summary>
		/// Gets the form field with the specified 0-based index
		/// </summary>
		public PdfFormField this[int index]
		{
			get
			{
				LanriVia.PdfObjectBase field;
				try
				{
					field = editableFieldsCollection.wrappedConverterImpl.GetEditableDocument().GetFieldsCollection(index);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorGettingItem), this.GetType().Name));
				}

				if (field == null)
					return null;
				else
					return new PdfFormField(field);
			}
		}


		/// <summary>
		/// Gets the form field with the specified field name
		/// </summary>
		public PdfFormField this[string fieldName]
		{
			get
			{
				if (fieldName == null)
					return null;

				LanriVia.PdfObjectBase field;
				try
				{
					field = editableFieldsCollection.wrappedConverterImpl.GetEditableDocument().GetFieldsCollection(fieldName);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorGettingItem), this.GetType().Name));
				}

				if (field == null)
					return null;
				else
					return new PdfFormField(field);
			}
		}


		/// <summary>
		/// Deletes the specified form field
		/// </summary>
		/// <param name="formField">The form PDF form field to be deleted</param>
		public void Remove(PdfFormField formField)
		{
			if (formField == null)
				return;

			try
			{
				editableFieldsCollection.wrappedConverterImpl.GetEditableDocument().DeleteFormField(formField.Impl);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorRemovingItem), this.GetType().Name));
			}
		}


		/// <summary>
		/// Adds the specified form field
		/// </summary>
		/// <param name="formField">The PDF form field to be added</param>
		public void Add(PdfFormField formField)
		{
			if (formField == null)
				return;

			try
			{
				editableFieldsCollection.wrappedConverterImpl.GetEditableDocument().AddFormField(formField.Impl);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(ErrorsHelper.GetErrorMessage(ErrorsHelper.ErrorAddingItem), this.GetType().Name));
			}
		}
	
	}
}
