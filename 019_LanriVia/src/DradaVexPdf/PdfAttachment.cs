using System.Drawing;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Class used to set  embedded file attachment
    /// </summary>
    public class PdfAttachment
    {
        #region Private members

        internal IModeAccessor Native;
        PdfDocument document = null;

        #endregion

        #region Constructors and classes

        private PdfAttachment()
        {
        }


        internal static PdfAttachment Create(PdfDocument parentDocument, IModeAccessor nativeAttachment)
        {
            int errorCode = 13;
            if (nativeAttachment == null) throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
            return new PdfAttachment() { Native = nativeAttachment, document = parentDocument };
        }


        #endregion

        #region Public methods and properties

        /// <summary>
        /// The displayed icon type
        /// </summary>
        public PdfAttachIconType IconType
        {
            get
            {
                int errorCode = 16;
                try
                {
                    switch (Native.GetMode())
                    {
                        case AttachIconKind.Paperclip:
                            return PdfAttachIconType.Paperclip;
                    }
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
                return PdfAttachIconType.PushPin;
            }
            set
            {
                int errorCode = 13;
                try
                {
                    Native.SetMode(value == PdfAttachIconType.Paperclip ? AttachIconKind.Paperclip : AttachIconKind.Pushpin);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
        }

        /// <summary>
        /// The displayed icon rectangle
        /// </summary>
        public RectangleF IconRectangle
        {
            get
            {
                int errorCode = 17;
                try
                {
                    return Native.Bounds();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
            set
            {
                int errorCode = 18;
                try
                {
                    Native.SetBounds(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
        }

        /// <summary>
        /// The displayed icon color
        /// </summary>
        public Color IconColor
        {
            get
            {
                int errorCode = 15;
                try
                {
                    return Native.BackColor();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
            set
            {
                int errorCode = 19;
                try
                {
                    Native.SetBackColor(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
        }

        /// <summary>
        /// The displayed description
        /// </summary>
        public string Description
        {
            get
            {
                int errorCode = 19;
                try
                {
                    return Native.Label();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
            set
            {
                int errorCode = 12;
                try
                {
                    string description = value;
                    Native.SetLabel(description);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
                }
            }
        }

        #endregion
    }
}
