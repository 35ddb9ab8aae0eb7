/*
 * Builds a PDF element from a rectangle, alignment, enabled flag, label and optional transform,
 * tied to a PdfContext supplied at construction. Content and the drawing renderer are created on
 * first request and then reused. When jz runs, the element turns its current state into entries
 * and only then hands the writer to the base class, so any setter must be called before writing to
 * show up in the output. The matrix entry is added last and only when a transform is present.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal class PageOverlay : ContentBase, ElementContent, IDumpable, IElementProxy
    {
        public PageOverlay(PdfContext context, RectangleF bounds)
        {
            // A null context is rejected here, so every later use of the context field can assume
            // it is set.
            if (context == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            this.context = context;
            // The initial label comes from the context's ᝈ result; SetLabel can replace it later.
            this.SetLabel(this.context.ᝈ());
            this.bounds = bounds;
        }

        /// <summary>
        /// The flag is ignored and the element itself is returned.
        /// </summary>
        ElementContent ElementContent.wl(bool flag)
        {
            return this;
        }

        public override void jz(FilteredStreamWriter writer)
        {
            // The writer is checked before any entries are added, so a null writer leaves the
            // entry set unchanged.
            if (writer == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // Entries are built from the state at write time, then the optional matrix entry, and
            // only after that does the base class write.
            this.AddEntries();
            AddLayoutEntries();
            base.jz(writer);
        }

        private void AddEntries()
        {
            // Each helper reads the current state through the getters, so the values reflect any
            // changes made since construction.
            AddNameEntry();
            AddIndexEntry();
            AddEnabledEntry();
            AddAlignmentEntry();
            AddBoundsEntry();
            AddWidthEntry();
            this.AddHeightEntry();
            this.AddContentEntry();
        }

        private void AddContentEntry()
        {
            // GetContent returns this element, so the content object passed here is the one wf
            // creates on first use.
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), (IPdfObject)this.GetContent().wf());
        }

        private ElementContent GetContent()
        {
            return this;
        }

        public SizeF GetSize()
        {
            return this.bounds.Size;
        }

        public void SetSize(SizeF size)
        {
            // RectangleF is a struct and bounds is a field, so assigning Size changes the stored
            // rectangle directly.
            if (this.bounds.Size != size)
                this.bounds.Size = size;
        }

        public PointF GetLocation()
        {
            return this.bounds.Location;
        }

        public void SetLocation(PointF location)
        {
            if (this.bounds.Location != location)
                this.bounds.Location = location;
        }

        public RectangleF GetBounds()
        {
            return this.bounds;
        }

        public void SetBounds(RectangleF size)
        {
            if (this.bounds != size)
            {
                this.bounds = size;
            }
        }

        ContentElement2 ElementContent.wf()
        {
            // The content object is created once and the same instance is returned afterwards; if
            // wg sets it to null, the next call creates a new one.
            if (this.content == null)
            {
                this.content = new ContentElement2();
            }
            return this.content;
        }

        void ElementContent.wg(ContentElement2 value)
        {
            if (this.content != value)
            {
                this.content = value;
            }
        }

        /// <summary>
        /// All four paddings are fixed at zero, so the full bounds are available to content.
        /// </summary>
        public float GetPaddingTop()
        {
            return 0;
        }

        public float GetPaddingBottom()
        {
            return 0;
        }

        public float GetPaddingLeft()
        {
            return 0;
        }

        public float GetPaddingRight()
        {
            return 0;
        }

        public ElementStyle GetDefaults()
        {
            return ElementStyle.ᜈ();
        }

        public Transform GetLayout()
        {
            return this.layout;
        }

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string label)
        {
            if (this.label != label)
            {
                this.label = label;
            }
        }

        public bool IsEnabled()
        {
            return this.isEnabled;
        }

        public Alignment2 GetAlignment()
        {
            return this.alignment;
        }

        public void SetAlignment(Alignment2 value)
        {
            if (this.alignment != value)
            {
                this.alignment = value;
            }
        }

        public BezierDrawer GetOverlayContext()
        {
            // The renderer is created on first request with this element as its content and is
            // cached after that.
            if (this.overlayContext == null)
            {
                this.overlayContext = new RepeatingCanvasRenderer(this.context, (ElementContent)this);
            }
            return this.overlayContext;
        }

        public EntryListBase CreateBuilder()
        {
            return this.ᢏ();
        }

        private void AddLayoutEntries()
        {
            this.AddMatrixEntry();
        }

        private void AddNameEntry()
        {
            TextElement nameElement = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), nameElement);
        }

        private void AddIndexEntry()
        {
            IntegerElement numberElement = new IntegerElement(1L);
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), numberElement);
        }

        private void AddEnabledEntry()
        {
            long value;
            // An enabled element is written as 1 and a disabled one as 2, for example the default
            // true gives 1.
            if (this.IsEnabled() == true)
                value = 1;
            else
                value = 2;

            IntegerElement numberElement = new IntegerElement(value);
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), numberElement);
        }

        private void AddAlignmentEntry()
        {
            // The alignment enum is written as its underlying number, starting from the default ᜀ.
            IntegerElement numberElement = new IntegerElement((long)this.GetAlignment());
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), numberElement);
        }

        private void AddBoundsEntry()
        {
            // The box is rebuilt from the location and size, giving the same rectangle as bounds.
            ElementBox boxElement = new ElementBox(new RectangleF(this.GetLocation(), this.GetSize()));
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), boxElement);
        }

        private void AddWidthEntry()
        {
            // The cast drops the fraction, truncating toward zero, so a width of 12.7 is written
            // as 12.
            IntegerElement numberElement = new IntegerElement((long)this.GetSize().Width);
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), numberElement);
        }

        private void AddHeightEntry()
        {
            IntegerElement numberElement = new IntegerElement((long)this.GetSize().Height);
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), numberElement);
        }

        private void AddMatrixEntry()
        {
            // With no transform set, no matrix entry is written.
            if (this.GetLayout() == null)
            {
                return;
            }
            IPdfObject matrixElement = (IPdfObject)LanriVia.PdfUtilities.ConvertMatrix(this.GetLayout().Matrix());
            jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), matrixElement);
        }

        /// <summary>
        /// New elements start enabled.
        /// </summary>
        private bool isEnabled = true;

        private Alignment2 alignment = Alignment2.ᜀ;

        private RectangleF bounds;

        private ContentElement2 content;

        private Transform layout;

        private string label;

        private BezierDrawer overlayContext;

        private PdfContext context;
    }
}
