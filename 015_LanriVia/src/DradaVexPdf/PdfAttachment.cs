/*
 * Exposes a native attachment annotation through a class exposed to COM with an AutoDual class
 * interface, and its properties forward each read and write to the wrapped native object.
 * Instances come only from the internal Create factory, because the constructor is private, so
 * every wrapper holds a non-null native attachment from the moment it exists. Each accessor runs
 * its native call inside a try block and replaces any exception with a DradaVexPdfException, so
 * callers see a single exception type and the original exception is not kept. The icon type is
 * translated between the native and public enumerations in both directions.
 */
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// Attachment annotation.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfAttachment
    {
        #region Private members

        /// <summary>
        /// Internal attachment object
        /// </summary>
        internal LanriVia.AttachmentInfo nativeAttachment;

        /// <summary>
        /// Document that included this attachment
        /// </summary>
        private PdfDocument _document;

        /// <summary>
        /// The position of the attachment on the PDF page
        /// </summary>
        private RectangleF _position = RectangleF.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private PdfAttachment()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns a PdfAttachment object that reflects an internal attachment object
        /// </summary>
        /// <param name="document">Document that holds the attachment</param>
        /// <param name="attachment">Internal attachment object</param>
        /// <returns></returns>
        internal static PdfAttachment Create(PdfDocument document, LanriVia.AttachmentInfo attachment)
        {
            // Rejecting a null native attachment here is what lets every property accessor call it
            // without its own null check; the document argument is stored without any check.
            if (attachment == null)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
            }
            // The object initializer assigns both fields after the private parameterless
            // constructor has run.
            return new PdfAttachment()
            {
                nativeAttachment = attachment,
                _document = document
            };
        }
        #endregion

        #region Public properties and methods

        /// <summary>
        /// The attachment icon type
        /// </summary>
        public PdfAttachIconType IconType
        {
            get
            {
                try
                {
                    // Only the two native icon types that have a public counterpart are matched;
                    // any other native value falls through to the default below.
                    switch (nativeAttachment.GetIconType())
                    {
                        case LanriVia.NativeIconType.Paperclip:
                            return PdfAttachIconType.Paperclip;
                        case LanriVia.NativeIconType.PushPin:
                            return PdfAttachIconType.PushPin;
                    }
                    // Any unmatched native icon type reads back as PushPin, so a native value
                    // outside the two matched cases is reported as PushPin rather than as itself.
                    return PdfAttachIconType.PushPin;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)));
                }
            }
            set
            {
                try
                {
                    // Paperclip maps to Paperclip and every other public value is written as
                    // PushPin, so setting any non-Paperclip value and reading it back yields
                    // PushPin.
                    nativeAttachment.SetIconType((value == PdfAttachIconType.Paperclip) ? LanriVia.NativeIconType.Paperclip :
                        LanriVia.NativeIconType.PushPin);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
                }
            }
        }

        /// <summary>
        /// The rectangle for the attachment icon on the page
        /// </summary>
        public RectangleF IconRectangle
        {
            get
            {
                try
                {
                    // The rectangle is returned exactly as the native object reports it, with no
                    // unit or origin conversion in this wrapper.
                    return nativeAttachment.GetIconRectangle();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
                }
            }
            set
            {
                try
                {
                    // No validation happens in this wrapper, so an empty or negative-size
                    // rectangle is forwarded as given.
                    nativeAttachment.SetIconRectangle(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)));
                }
            }
        }

        /// <summary>
        /// The color of the icon annotation
        /// </summary>
        public Color IconColor
        {
            get
            {
                try
                {
                    // The color is returned from the native object without conversion.
                    return nativeAttachment.GetIconColor();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)));
                }
            }
            set
            {
                try
                {
                    // The color, alpha included, is forwarded unchanged.
                    nativeAttachment.SetIconColor(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
                }
            }
        }

        /// <summary>
        /// The attachment description
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    return nativeAttachment.GetDescription();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
                }
            }
            set
            {
                try
                {
                    // The string, null included, is handed to the native object unchanged; what
                    // happens to a null value is decided by SetDescription.
                    nativeAttachment.SetDescription(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
                }
            }
        }

        #endregion

    }
}
