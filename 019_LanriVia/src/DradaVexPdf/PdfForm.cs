using System;
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents the document's form.
    /// It gives access to the collection of form fields that are added to the document's pages.
    /// The PdfForm object is accessible using the Document.Form property of the PdfDocument class. 
    /// </summary>
    public class PdfForm
    {
        #region Fields

        // PDF document
        internal PdfDocument document;                                                  // the PDF document

        internal LanriVia.ContentSection engine;                                      // the implementation of the PDF document

        private PdfFormFieldsCollection fields;                                         // PDF form fields collection

        #endregion


        #region Construction and destruction
        internal PdfForm(PdfDocument pdfDocument, LanriVia.ContentSection pdfDocumentImpl)
        {
            this.document = pdfDocument;
            this.engine = pdfDocumentImpl;

            fields = new PdfFormFieldsCollection(this);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the PDF document that owns this form.
        /// </summary>
        public PdfDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// Gets the collection of form fields contained in the form
        /// </summary>
        public PdfFormFieldsCollection Fields
        {
            get { return fields; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a new style of a form field
        /// </summary>
        /// <returns>The created style</returns>
        public PdfFormFieldStyle CreateFieldStyle()
        {
            LanriVia.ElementStyle pdfFormFieldStyleImpl;

            try
            {
                // create field style
                pdfFormFieldStyleImpl = engine.CreateStyle();
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), Array.Empty<object>()));
            }

            if (pdfFormFieldStyleImpl == null)
                return null;

            return PdfFormFieldStyle.Wrap(pdfFormFieldStyleImpl);
        }

        /// <summary>
        /// Adds a check box to a given PdfPage
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <param name="boundingRectangle">The bounding rectangle of the field</param>
        /// <returns>The created field</returns>
        public PdfFormCheckBox AddCheckBox(PdfPage pdfPage, RectangleF boundingRectangle)
        {
            LanriVia.FormCheckBoxNative pdfFormCheckBoxImpl;

            try
            {
                // add check box
                pdfFormCheckBoxImpl = engine.AddCanvas(pdfPage.backend, boundingRectangle);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), Array.Empty<object>()));
            }

            if (pdfFormCheckBoxImpl == null)
                return null;

            return PdfFormCheckBox.Create(pdfFormCheckBoxImpl);
        }

        /// <summary>
        /// Adds a list box to a given PdfPage
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <param name="boundingRectangle">The bounding rectangle of the field</param>
        /// <param name="listItems">Array containing form list items. Eeach list item is a display string</param>
        /// <param name="pdfFont">The PdfFont to use for the display of list item texts. Note that the form field will keep a copy
        /// of the font settings and not the object itself</param>
        /// <returns>The created field</returns>
        public PdfFormListBox AddListBox(PdfPage pdfPage, RectangleF boundingRectangle, string[] listItems, PdfFont pdfFont)
        {
            LanriVia.FormListBoxImpl pdfFormListBoxImpl;

            try
            {
                // add list box
                pdfFormListBoxImpl = engine.AddLinesWithStyle(pdfPage.backend, boundingRectangle, listItems, pdfFont.NativeFont);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), Array.Empty<object>()));
            }

            if (pdfFormListBoxImpl == null)
                return null;

            return PdfFormListBox.Create(pdfFormListBoxImpl);
        }

        /// <summary>
        /// Adds a button to a given PdfPage
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <param name="boundingRectangle">The bounding rectangle of the field</param>
        /// <param name="text">The push button text</param>
        /// <param name="pdfFont">The PdfFont to use for the button text. Note that the form field will keep a copy
        /// of the font settings and not the object itself</param>
        /// <returns>The created field</returns>
        public PdfFormButton AddButton(PdfPage pdfPage, RectangleF boundingRectangle, string text, PdfFont pdfFont)
        {
            LanriVia.NativeButton pdfFormButtonImpl;

            try
            {
                // add button
                pdfFormButtonImpl = engine.AddFieldWithStyle(pdfPage.backend, boundingRectangle, text, pdfFont.NativeFont);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), Array.Empty<object>()));
            }

            if (pdfFormButtonImpl == null)
                return null;

            return PdfFormButton.FromNative(pdfFormButtonImpl);
        }

        /// <summary>
        /// Adds a text box to a given PdfPage
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <param name="boundingRectangle">The bounding rectangle of the field</param>
        /// <param name="text">The field text</param>
        /// <param name="pdfFont">The PdfFont to use for field text and label. Note that the form field will keep a copy
        /// of the font settings and not the object itself</param>
        /// <returns>The created field</returns>
        public PdfFormTextBox AddTextBox(PdfPage pdfPage, RectangleF boundingRectangle, string text, PdfFont pdfFont)
        {
            LanriVia.NativeTextBox pdfFormTextBoxImpl;

            try
            {
                // add text box
                pdfFormTextBoxImpl = engine.AddLabelWithStyle(pdfPage.backend, boundingRectangle, text, pdfFont.NativeFont);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), Array.Empty<object>()));
            }

            if (pdfFormTextBoxImpl == null)
                return null;

            return PdfFormTextBox.Wrap(pdfFormTextBoxImpl);
        }

        /// <summary>
        /// Adds a combo box to a given PdfPage
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <param name="boundingRectangle">The bounding rectangle of the field</param>
        /// <param name="listItems">Array containing form list items. Eeach list item is a display string</param>
        /// <param name="pdfFont">The PdfFont to use for the display of list item texts. Note that the form field will keep a copy
        /// of the font settings and not the object itself</param>
        /// <returns>The created field</returns>
        public PdfFormComboBox AddComboBox(PdfPage pdfPage, RectangleF boundingRectangle, string[] listItems, PdfFont pdfFont)
        {
            LanriVia.FormComboBoxImpl pdfFormComboBoxImpl;

            try
            {
                // add combo box
                pdfFormComboBoxImpl = engine.AddItemsWithStyle(pdfPage.backend, boundingRectangle, listItems, pdfFont.NativeFont);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), Array.Empty<object>()));
            }

            if (pdfFormComboBoxImpl == null)
                return null;

            return PdfFormComboBox.Wrap(pdfFormComboBoxImpl);
        }

        /// <summary>
        /// Creates a new radio button group.
        /// <para>Radio buttons that are added to a given PdfPage will be grouped in the group depending on their name.</para>
        /// </summary>
        /// <param name="pdfPage">The PdfPage to add the field to it</param>
        /// <returns>The created radio buttons group</returns>
        public PdfFormRadioButtonsGroup AddRadioButtonsGroup(PdfPage pdfPage)
        {
            LanriVia.FormRadioButtonsGroupImpl pdfFormRadioButtonsGroupImpl;

            try
            {
                // add radio buttons group
                pdfFormRadioButtonsGroupImpl = engine.AddBlock(pdfPage.backend);
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), Array.Empty<object>()));
            }

            if (pdfFormRadioButtonsGroupImpl == null)
                return null;

            return PdfFormRadioButtonsGroup.Create(pdfFormRadioButtonsGroupImpl);
        }

        /// <summary>
        /// Flattens the form fields. 
        /// Flattening a form removes the interactive form field features; form fields become part of the PDF page content (similar to any other PDF content created with DradaVexPdf library 
        /// - text, graphics, images) and cannot by edited anymore.
        /// </summary>
        public void FlattenFields()
        {
            try
            {
                engine.Render();
            }
            catch (Exception)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), Array.Empty<object>()));
            }
        }

        #endregion
    }
}
