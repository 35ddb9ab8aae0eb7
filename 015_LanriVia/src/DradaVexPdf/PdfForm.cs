using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// This class provides support for adding interactive form fields with their values to a PDF page
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfForm
	{
		private PdfFormFieldsCollection fields;
		internal PdfDocument OwnerDocument;
		internal LanriVia.PageBuilderBase Engine;

		/// <summary>
		/// Gets the PDF document instance
		/// </summary>
		public PdfDocument Document
		{
			get
			{
				return OwnerDocument;
			}
		}

		internal PdfForm(PdfDocument document, LanriVia.PageBuilderBase engine)
		{
			this.OwnerDocument = document;
			this.Engine = engine;
			fields = new PdfFormFieldsCollection(this);
		}

		/// <summary>
		/// Gets a reference to form fields collection
		/// </summary>
		public PdfFormFieldsCollection Fields
		{
			get
			{
				return fields;
			}
		}

        /// <summary>
        /// Creates a form field style
        /// </summary>
        /// <returns>form field style object</returns>
        public PdfFormFieldStyle CreateFieldStyle()
        {
            LanriVia.ElementBase b;
            try
            {
                b = Engine.CreateFieldStyle();
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to create form field style!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormFieldStyle.FromImplementation(b);
        }

        /// <summary>
        /// Add a checkbox with the provided properties the the specified page and return the object instance
        /// </summary>
        /// <param name="pdfPage">The PDF page where to add the form field</param>
        /// <param name="boundingRectangle">The bounding rectangle of the form field in PDF page</param>
        /// <returns>A new checkbox with specified properties</returns>
        public PdfFormCheckBox AddCheckBox(PdfPage pdfPage, RectangleF boundingRectangle)
        {
            LanriVia.CheckBoxImpl b;
            try
            {
                b = Engine.AddCheckBox(pdfPage.Implementation, boundingRectangle);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to add PDF form field!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormCheckBox.Wrap(b);
        }

        /// <summary>
        /// Add a listbox with the provided properties the the specified page and return the object instance
        /// </summary>
        /// <param name="pdfPage">The PDF page where to add the form field</param>
        /// <param name="boundingRectangle">The bounding rectangle for the form field in PDF page</param>
        /// <param name="listItems">The array of strings with initial items added to the listbox</param>
        /// <param name="pdfFont">The font used to draw text</param>
        /// <returns>A new listbox with specified properties</returns>
        public PdfFormListBox AddListBox(PdfPage pdfPage, RectangleF boundingRectangle, string[] listItems, PdfFont pdfFont)
        {
            LanriVia.ListBoxImpl b;
            try
            {
                b = Engine.AddListBox(pdfPage.Implementation, boundingRectangle, listItems, pdfFont.implementation);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to add PDF form field!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormListBox.Create(b);
        }

		/// <summary>
		/// Add a button with the provided properties the the specified page and return the object instance
		/// </summary>
		/// <param name="pdfPage">The PDF page where to add the form field</param>
		/// <param name="boundingRectangle">The bounding rectangle of the form field in PDF page</param>		
		/// <param name="text">The text for the button caption</param>
		/// <param name="pdfFont">The font used to draw text</param>
		/// <returns>A new button with specified properties</returns>
		public PdfFormButton AddButton(PdfPage pdfPage, RectangleF boundingRectangle, string text, PdfFont pdfFont)
		{
			LanriVia.ButtonImpl b;
			try
			{
                b = Engine.AddButton(pdfPage.Implementation, boundingRectangle, text, pdfFont.implementation);
			}
			catch (Exception)
			{
				throw new DradaVexPdfException("Failed to add PDF form field!");
			}
			if (b == null)
			{
				return null;
			}
			return PdfFormButton.Create(b);
		}

        /// <summary>
        /// Add a textbox with the provided properties the the specified page and return the object instance
        /// </summary>
        /// <param name="pdfPage">The PDF page where to add the form field</param>
        /// <param name="boundingRectangle">The bounding rectangle of the form field in PDF page</param>		
        /// <param name="text">The text for the textbox</param>
        /// <param name="pdfFont">The font used to draw text</param>
        /// <returns>A new textbox with specified properties</returns>
        public PdfFormTextBox AddTextBox(PdfPage pdfPage, RectangleF boundingRectangle, string text, PdfFont pdfFont)
        {
            LanriVia.NativeTextBox b;
            try
            {
                b = Engine.AddTextBox(pdfPage.Implementation, boundingRectangle, text, pdfFont.implementation);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to add PDF form field!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormTextBox.Wrap(b);
        }

        /// <summary>
        /// Add a combobox with the provided properties the the specified page and return the object instance
        /// </summary>
        /// <param name="pdfPage">The PDF page where to add the form field</param>
        /// <param name="boundingRectangle">The bounding rectangle of the form field in PDF page</param>
        /// <param name="listItems">The array of strings with initial items added to the combobox</param>
        /// <param name="pdfFont">The font used to draw text</param>
        /// <returns>A new combobox with specified properties</returns>
        public PdfFormComboBox AddComboBox(PdfPage pdfPage, RectangleF boundingRectangle, string[] listItems, PdfFont pdfFont)
        {
            LanriVia.ComboBoxImpl b;
            try
            {
                b = Engine.AddComboBox(pdfPage.Implementation, boundingRectangle, listItems, pdfFont.implementation);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to add PDF form field!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormComboBox.Create(b);
        }


        /// <summary>
        /// Add a group of radio buttons the the specified page and return the object instance
        /// </summary>
        /// <param name="pdfPage">The PDF page where to add the button group</param>
        /// <returns>A new group of radio buttons</returns>
        public PdfFormRadioButtonsGroup AddRadioButtonsGroup(PdfPage pdfPage)
        {
            LanriVia.RadioButtonsGroupImpl b;
            try
            {
                b = Engine.AddRadioButtonsGroup(pdfPage.Implementation);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to add PDF form field!");
            }
            if (b == null)
            {
                return null;
            }
            return PdfFormRadioButtonsGroup.Create(b);
        }


        /// <summary>
        /// Flattens the form fields and their annotations
        /// in the pages where they reside
        /// </summary>
        public void FlattenFields()
        {
            try
            {
                Engine.FlattenFields();
            }
            catch (Exception)
            {
                throw new DradaVexPdfException("Failed to flatten reader fields!");
            }
        }


	}
}
