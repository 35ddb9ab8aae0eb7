/*
 * Wraps one native outline entry of a PDF document in a COM-visible object whose properties read
 * and write its title, title colour, style, destination, parent and children through calls on the
 * stored CanvasOwner. Instances come only from the internal Create factory, which rejects a null
 * native handle and keeps the owning PdfDocument so that parent, child and destination wrappers
 * belong to the same document. Every accessor runs its native call inside a try block and replaces
 * any failure with a DradaVexPdfException, so callers see one exception type but not the original
 * error.
 */
using LanriVia;
using System.Runtime.InteropServices;
namespace DradaVexPdf
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfOutline
    {
        internal CanvasOwner nativeOutline;
        private PdfDocument document;
        /// <summary>
        /// Private, so that Create and its null check are the only way to build an instance.
        /// </summary>
        private PdfOutline()
        {
        }
        /// <summary>
        /// Throws before building anything when the handle is null, so a wrapper made here never
        /// starts with a null handle.
        /// </summary>
        internal static PdfOutline Create(PdfDocument document, CanvasOwner nativeOutline)
        {
			if (nativeOutline == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new object[0]));
			}
			return new PdfOutline
			{
				nativeOutline = nativeOutline,
				document = document
			};
        }
        public string Title
        {
            get
            {
				string result;
				try
				{
					result = this.nativeOutline.ks();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new object[0]));
				}
				return result;
			}
            set
            {
				try
				{
					this.nativeOutline.kt(value);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), new object[0]));
				}
			}
        }
        public PdfColor TitleColor
        {
            get
            {
				PdfColor result;
				try
				{
					// Only the red, green and blue bytes are copied into a new PdfColor, so each
					// read returns a fresh value and changing it does not touch the outline until
					// it is assigned back.
					PdfColor2 color = this.nativeOutline.ku();
					byte r = color.Red();
					color = this.nativeOutline.ku();
					byte g = color.Green();
					color = this.nativeOutline.ku();
					result = new PdfColor(r, g, color.Blue());
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new object[0]));
				}
				return result;
			}
            set
            {
				try
				{
					this.nativeOutline.kv(value.colorValue);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new object[0]));
				}
			}
        }
        public PdfOutlineStyle TitleStyle
        {
            get
            {
				PdfOutlineStyle result;
				try
				{
					// An enum cast does no range check, so a native value with no named
					// PdfOutlineStyle member comes back as that bare number.
					result = (PdfOutlineStyle)this.nativeOutline.kw();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), new object[0]));
				}
				return result;
			}
            set
            {
				try
				{
					this.nativeOutline.kx((ElementFlags2)value);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new object[0]));
				}
			}
        }
        public PdfDestination Destination
        {
            get
            {
				PdfDestination result;
				try
				{
					// A missing native destination gives null rather than a wrapper.
					if (this.nativeOutline.kz() != null)
					{
						result = PdfDestination.Create(this.document, this.nativeOutline.kz());
					}
					else
					{
						result = null;
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new object[0]));
				}
				return result;
			}
            set
			{
				try
				{
					// A null value is passed on as a null native destination instead of being
					// dereferenced.
					if (value != null)
					{
						this.nativeOutline.la(value.nativeDestination);
					}
					else
					{
						this.nativeOutline.la(null);
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), new object[0]));
				}
			}
        }
        public PdfOutline ParentOutline
        {
            get
            {
				PdfOutline result;
				try
				{
					if (this.nativeOutline.ky() != null)
					{
						// Each read builds a new wrapper, so two reads of the same parent are
						// distinct objects and reference comparison between them fails.
						result = PdfOutline.Create(this.document, this.nativeOutline.ky());
					}
					else
					{
						result = null;
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), new object[0]));
				}
				return result;
			}
        }
        public PdfOutlinesCollection ChildOutlines
        {
            get
            {
				PdfOutlinesCollection result;
				try
				{
					// Null is returned here because PdfOutlinesCollection.Create throws on a null
					// native collection.
					if (this.nativeOutline.ᜍ() != null)
					{
						result = PdfOutlinesCollection.Create(this.document, this.nativeOutline.ᜍ());
					}
					else
					{
						result = null;
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new object[0]));
				}
				return result;
            }
        }
    }
}
