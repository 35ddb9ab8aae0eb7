/*
 * Wraps one native combo-box object and exposes its settings as properties, each read or write
 * going straight to that object. The constructor passes the same object to the base class and also
 * stores it in nativeField2, so both layers act on one shared native field. Instances come from
 * Create, which rejects null first. Most setters, and the Font getter, turn any exception into
 * DradaVexPdfException. The boolean getters and both ListItems accessors let native exceptions
 * through unchanged.
 */
namespace DradaVexPdf
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormComboBox : PdfFormField
    {
        /// <summary>
        /// Same reference as the one given to the base constructor, kept with its combo-box type so
        /// these members can call combo-box methods without casting.
        /// </summary>
        internal LanriVia.ComboBoxImpl nativeField2;

        internal PdfFormComboBox(LanriVia.ComboBoxImpl comboBox) : base(comboBox)
        {
            this.nativeField2 = comboBox;
        }

        /// <summary>
        /// Only this factory checks for null, so every instance it returns has a non-null
        /// nativeField2; the constructor itself accepts null.
        /// </summary>
        internal static PdfFormComboBox Create(LanriVia.ComboBoxImpl comboBox)
        {
            if (comboBox == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            return new PdfFormComboBox(comboBox);
        }

        public bool Editable
        {
            get
            {
                return this.nativeField2.ᦰ();
            }
            set
            {
                // Any exception type is caught and replaced by DradaVexPdfException with a fixed
                // message, and the original exception is not attached as its inner exception.
                try
                {
                    this.nativeField2.ᦱ(value);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }
            }
        }

        /// <summary>
        /// Neither accessor has a try block, so native failures reach the caller in their original
        /// exception types, unlike the other setters in this class.
        /// </summary>
        public string[] ListItems
        {
            get
            {
                return this.nativeField2.ᜡ();
            }
            set
            {
                this.nativeField2.ᜢ(value);
            }
        }

        public PdfFont Font
        {
            get
            {
                try
                {
                    // Builds a new PdfFont wrapper on every read, so two reads give two distinct
                    // objects.
                    return PdfFont.Create(this.nativeField2.ᜣ());
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                }
            }
            set
            {
                try
                {
                    // A null value throws NullReferenceException on .implementation inside the
                    // try, so it is reported as DradaVexPdfException too.
                    this.nativeField2.ᜤ(value.implementation);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                }
            }
        }

        public bool AllowMultiSelect
        {
            get
            {
                return this.nativeField2.ᜥ();
            }
            set
            {
                try
                {
                    this.nativeField2.ᜦ(value);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                }
            }
        }

        public bool SortItems
        {
            get
            {
                return this.nativeField2.ᜧ();
            }
            set
            {
                try
                {
                    this.nativeField2.ᜨ(value);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                }
            }
        }

        public bool SpellChecking
        {
            get
            {
                return this.nativeField2.ᜩ();
            }
            set
            {
                try
                {
                    this.nativeField2.ᜪ(value);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                }
            }
        }

        public bool CommitOnSelectionChanged
        {
            get
            {
                return this.nativeField2.ᜫ();
            }
            set
            {
                try
                {
                    this.nativeField2.ᜬ(value);
                    return;
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                }
            }
        }
    }
}
