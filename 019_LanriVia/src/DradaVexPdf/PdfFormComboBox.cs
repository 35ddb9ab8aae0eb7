using LanriVia;
using System;

namespace DradaVexPdf
{
    /// <summary>
    /// This class represents a form combo box.
    /// </summary>
    public class PdfFormComboBox : PdfFormField
    {
        // reference to the internal PdfFormComboBox object
        internal FormComboBoxImpl comboBoxImpl;

        // constructor
        internal PdfFormComboBox(FormComboBoxImpl pdfFormComboBox)
            : base(pdfFormComboBox)
        {
            comboBoxImpl = pdfFormComboBox;
        }
        internal static PdfFormComboBox Wrap(FormComboBoxImpl pdfFormComboBox)
        {
            if (pdfFormComboBox == null)
                throw new DradaVexPdfException("ariaLabel cannot be null.");
            return new PdfFormComboBox(pdfFormComboBox);
        }

        /// <summary>
        /// Gets if the combo box is editable and if is editable then the list items can be edited too.
        /// </summary>
        public bool Editable
        {
            get { return comboBoxImpl.__naf0c3480d9ce5e2080134288(); }
            set
            {
                try
                {
                    comboBoxImpl.ᦰ(value);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }

        /// <summary>
        /// Gets the items in the combo box. The list items can be edited if the Editable flag is set to true.
        /// </summary>
        public string[] ListItems
        {
            get { return comboBoxImpl.ᜡ(); }
            set { comboBoxImpl.ᜢ(value); }
        }

        /// <summary>
        /// Gets or sets the font for the combo box.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                try
                {
                    return PdfFont.FromNative(comboBoxImpl.ᜣ());
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
            set
            {
                try
                {
                    comboBoxImpl.ᜤ(value.NativeFont);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }

        /// <summary>
        /// Gets or sets the flag to control if the user can select multiple items or only one.
        /// </summary>
        public bool AllowMultiSelect
        {
            get { return comboBoxImpl.ᜥ(); }
            set
            {
                try
                {
                    comboBoxImpl.ᜦ(value);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }

        /// <summary>
        /// Gets or sets the flag to sort the items in the combo box.
        /// </summary>
        public bool SortItems
        {
            get { return comboBoxImpl.ᜧ(); }
            set
            {
                try
                {
                    comboBoxImpl.ᜨ(value);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }

        /// <summary>
        /// Gets or sets the flag to enable spell checking on values of the combo box if the combo box is editable.
        /// </summary>
        public bool SpellChecking
        {
            get { return comboBoxImpl.ᜩ(); }
            set
            {
                try
                {
                    comboBoxImpl.ᜪ(value);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }

        /// <summary>
        /// Gets or sets the flag to fire a value change action when the selection changes for the combo box.
        /// This flag is active only if the combo box is not editble.
        /// </summary>
        public bool CommitOnSelectionChanged
        {
            get { return comboBoxImpl.ᜫ(); }
            set
            {
                try
                {
                    comboBoxImpl.ᜬ(value);
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(ex.Message, ex); }
            }
        }
    }
}
