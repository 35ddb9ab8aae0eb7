using System.Drawing;

using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a form list box field that can be rendered in PDF document
    /// </summary>
    public class PdfFormListBox : PdfFormField
    {
        internal FormListBoxImpl Impl;

        internal PdfFormListBox(FormListBoxImpl pdfFormListBoxData)
            : base(pdfFormListBoxData)
        {
            this.Impl = pdfFormListBoxData;
        }

        internal static PdfFormListBox Create(FormListBoxImpl pdfFormFieldData)
        {
            if (pdfFormFieldData == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            return new PdfFormListBox(pdfFormFieldData);
        }

        /// <summary>
        /// Gets sets the PDF document form list box items
        /// </summary>
        public string[] ListItems
        {
            get
            {
                return Impl.ChildNames;
            }
            set
            {
                Impl.ChildNames = value;
            }
        }

        /// <summary>
        /// Gets or sets the font used to draw the list box items
        /// </summary>
        public PdfFont Font
        {
            get
            {
                try
                {
                    return PdfFont.FromNative(Impl.PageEvent);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                }

            }
            set
            {
                try
                {
                    Impl.PageEvent = value.NativeFont;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if multiple items can be selected in the list box
        /// </summary>
        public bool AllowMultiSelect
        {
            get
            {
                return Impl.Collapsed;
            }
            set
            {
                try
                {
                    Impl.Collapsed = value;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the list box items should be sorted alphabetically when rendering in PDF document
        /// </summary>
        public bool SortItems
        {
            get
            {
                return Impl.Fitted;
            }
            set
            {
                try
                {
                    Impl.Fitted = value;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if a spell checking should be performed on field values
        /// </summary>
        public bool SpellChecking
        {
            get
            {
                return Impl.Visible;
            }
            set
            {
                try
                {
                    Impl.Visible = value;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the form list box field value should be committed when the list box item is selected.
        /// By default, this value is false, meaning the form field value is updated when the form is submitted.
        /// </summary>
        public bool CommitOnSelectionChanged
        {
            get
            {
                return Impl.Stretchable;
            }
            set
            {
                try
                {
                    Impl.Stretchable = value;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
                }
            }
        }
    }

    /// <summary>
    /// Represents a form radio button field that can be rendered in PDF document
    /// </summary>
    public class PdfFormRadioButton
    {
        internal FormRadioButtonImpl Impl;

        internal PdfFormRadioButton(FormRadioButtonImpl pdfFormRadioButtonDataData)
        {
            this.Impl = pdfFormRadioButtonDataData;
        }

        /// <summary>
        /// Gets the value of the radio button field
        /// </summary>
        public string Name
        {
            get
            {
                return Impl.GetName();
            }
        }

        /// <summary>
        /// Gets a value indicating if the radio button is selected
        /// </summary>
        public bool Checked
        {
            get
            {
                return Impl.GetChecked();
            }
        }

        /// <summary>
        /// Gets or sets the bounding rectangle of the radio button
        /// </summary>
        public RectangleF BoundingRectangle
        {
            get
            {
                return Impl.GetBoundingRectangle();
            }
            set
            {
                try
                {
                    Impl.SetBoundingRectangle(value);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }
            }
        }

    }

    /// <summary>
    /// Represents a group of radio buttons that can be rendered in PDF document
    /// </summary>
    public class PdfFormRadioButtonsGroup : PdfFormField
    {
        internal FormRadioButtonsGroupImpl Impl;

        internal PdfFormRadioButtonsGroup(FormRadioButtonsGroupImpl pdfFormRadioButtonsGroupData)
            : base(pdfFormRadioButtonsGroupData)
        {
            this.Impl = pdfFormRadioButtonsGroupData;
        }

        internal static PdfFormRadioButtonsGroup Create(FormRadioButtonsGroupImpl pdfFormFieldData)
        {
            if (pdfFormFieldData == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            return new PdfFormRadioButtonsGroup(pdfFormFieldData);
        }

        /// <summary>
        /// Adds a radio button to the radio button group
        /// </summary>
        /// <param name="boundingRectangle">The bounding rectangle of the radio button</param>
        /// <param name="buttonName">The value of the radio button field</param>
        /// <returns>The added radio button</returns>
        public PdfFormRadioButton AddRadioButton(RectangleF boundingRectangle, string buttonName)
        {
            try
            {
                return new PdfFormRadioButton(Impl.AddElement(boundingRectangle, buttonName));
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }

        }

        /// <summary>
        /// Adds a radio button to the radio button group
        /// </summary>
        /// <param name="boundingRectangle">The bounding rectangle of the radio button</param>
        /// <param name="buttonName">The value of the radio button field</param>
        /// <param name="pdfPage">The PDF page where the radio button should be added</param>
        /// <returns>The added radio button</returns>
        public PdfFormRadioButton AddRadioButton(RectangleF boundingRectangle, string buttonName, PdfPage pdfPage)
        {
            try
            {
                return new PdfFormRadioButton(Impl.CreateElement(boundingRectangle, buttonName, pdfPage.backend));
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
        }

        /// <summary>
        /// Gets the number of radio buttons added in the group
        /// </summary>
        public int Count
        {
            get
            {
                return Impl.ItemCount();
            }
        }

        /// <summary>
        /// Gets the radio button given its index added to the group
        /// </summary>
        /// <param name="index">The index of the radio button</param>
        /// <returns>The radio button</returns>
        public PdfFormRadioButton this[int index]
        {
            get
            {
                try
                {
                    return new PdfFormRadioButton(Impl[index]);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
                }
            }
        }

        /// <summary>
        /// Gets the radio button given its name
        /// </summary>
        /// <param name="name">The name of the radio button</param>
        /// <returns>The radio button</returns>
        public PdfFormRadioButton this[string name]
        {
            get
            {
                try
                {
                    return new PdfFormRadioButton(Impl[name]);
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                }
            }
        }

        /// <summary>
        /// Sets a radio button as checked in the radio button group, de-selecting all other radio buttons
        /// </summary>
        /// <param name="index">The index of the radio button</param>
        public void SetCheckedRadioButton(int index)
        {
            try
            {
                Impl.SelectElement(index);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
        }

        /// <summary>
        /// Sets a radio button as checked in the radio button group, de-selecting all other radio buttons
        /// </summary>
        /// <param name="name">The name of the radio button</param>
        public void SetCheckedRadioButton(string name)
        {
            try
            {
                Impl.SelectByName(name);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }
        }

        /// <summary>
        /// Sets a radio button as checked in the radio button group, de-selecting all other radio buttons
        /// </summary>
        /// <param name="radioButton">The radio button</param>
        public void SetCheckedRadioButton(PdfFormRadioButton radioButton)
        {
            try
            {
                Impl.SelectItem(radioButton.Impl);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
        }
    }
}
