/*
 * Wraps a DocumentSerializer as a canvas element. The constructor rejects null, stores the
 * serializer and at once writes an entry that holds a ContentElement around it. The element draws
 * nothing itself and adds its bounds to the cursor only when they are not empty.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Element that refers to a document
    /// </summary>
    internal class TemplateElement : CanvasElement
    {
        private DocumentSerializer serializer;

        protected internal override string GetHeaderText()
        {
            return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TemplateElement(AnnotationParent parent, RectangleF bounds, DocumentSerializer serializer)
            : base(parent, bounds)
        {
            // The serializer has to be set before AddEntries runs, because the entry wraps it
            // right away.
            if (serializer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            this.serializer = serializer;
            AddEntries();
        }

        protected override void DrawWith(PdfContext context)
        {
        }

        protected override void AddBoundsToCursor(RepeatingCanvas6 cursor)
        {
            RectangleF bounds = GetBounds();
            // Empty bounds skip the base call, so an element without a size adds nothing to the
            // cursor.
            if (!bounds.IsEmpty)
            {
                base.AddBoundsToCursor(cursor);
            }
        }

        private void AddEntries()
        {
            AddDocumentReference();
        }

        private void AddDocumentReference()
        {
            ContentElement Text_Canvas = new ContentElement(this.serializer);
            SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), Text_Canvas);
        }
    }
}
