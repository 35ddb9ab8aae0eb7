/*
 * Wraps the native repeat canvas collection of a PDF document and exposes its canvases as
 * PdfRepeatCanvas objects. Each native call is made inside a try block, and any failure there is
 * rethrown as DradaVexPdfException without the original exception. Canvases created through
 * AddCanvas get OnCanvasPageRendering registered as their page rendering callback, which raises a
 * repeating-page event on each overlay of the rendered canvas and can cancel repetition for that
 * page. Header and footer live in the same native collection and are wrapped anew on each get.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;
using System.Collections;

namespace DradaVexPdf
{
    /// <summary>
    /// The collection of repeat canvases present in a PDF document
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfRepeatCanvasCollection
    {
        #region Private fields

        /// <summary>
        /// The owning document is handed to every wrapper built here and is used to look up pages
        /// during rendering callbacks.
        /// </summary>
        PdfDocument m_pdfDocument;
        /// <summary>
        /// Fetched once in the constructor; every member reads and writes the native collection
        /// through this field.
        /// </summary>
        NativeCanvasCollection m_entities;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pdfDocument">The PDF document that owns the collection</param>
        internal PdfRepeatCanvasCollection(PdfDocument pdfDocument)
        {
            // Any failure here, including a null pdfDocument or nativeDocument raising
            // NullReferenceException, is reported as DradaVexPdfException.
            try
            {
                m_pdfDocument = pdfDocument;
                m_entities = pdfDocument.nativeDocument.GetRepeatCanvases();
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Adds a new repeat canvas with specified size to collection
        /// </summary>
        /// <param name="width">The canvas width</param>
        /// <param name="height">The canvas height</param>
        internal PdfRepeatCanvas AddCanvas(float width, float height)
        {
            RepeatingCanvas2 canvasHandler;
            try
            {
                // The native Add receives only a size here; the other overload passes a full
                // rectangle.
                canvasHandler = m_entities.Add(new SizeF(width, height));
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
            }
            // The wrapper is built before the callback is registered, and an exception from
            // registering is not converted to DradaVexPdfException because it is outside the try
            // block.
            PdfRepeatCanvas addedCanvas = PdfRepeatCanvas.Create(m_pdfDocument, canvasHandler);

            // Hooks this collection's handler to the new canvas, so each page it renders raises
            // the overlays' events; canvases reached only through the indexer or enumerator are
            // not registered by this code.
            canvasHandler.AddPageRendering(new CanvasCallback(OnCanvasPageRendering));

            return addedCanvas;
        }

        /// <summary>
        /// Adds a new PDF page repeat canvas with specified rectangle to collection
        /// </summary>
        /// <param name="rectangle">The canvas rectangle</param>
        internal PdfRepeatCanvas AddCanvas(RectangleF rectangle)
        {
            RepeatingCanvas2 canvasHandler;
            try
            {
                canvasHandler = m_entities.Add(rectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
            }
            PdfRepeatCanvas addedCanvas = PdfRepeatCanvas.Create(m_pdfDocument, canvasHandler);

            // Same registration as the size overload, so both kinds of added canvas take part in
            // page events.
            canvasHandler.AddPageRendering(new CanvasCallback(OnCanvasPageRendering));

            return addedCanvas;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the PDF document that owns the collection
        /// </summary>
        public PdfDocument PdfDocument
        {
            get
            {
                return m_pdfDocument;
            }
        }

        /// <summary>
        /// Gets the number of repeat canvases present in this collection
        /// </summary>
        public int Count
        {
            get
            {
                int repeatCanvasCount;
                try
                {
                    // Read from the native collection on each access, so it includes canvases
                    // added after construction.
                    repeatCanvasCount = m_entities.GetCount();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
                }
                return repeatCanvasCount;
            }
        }

        /// <summary>
        /// Gets the repeat canvas at the specified index in collection
        /// </summary>
        /// <param name="index">The index of the repeat canvas</param>
        public PdfRepeatCanvas this[int index]
        {
            get
            {
                RepeatingCanvas2 canvasHandler;
                try
                {
                    // Whatever the native call throws for a bad index is replaced by
                    // DradaVexPdfException.
                    canvasHandler = m_entities.GetCanvas(index);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
                }
                // A null native canvas gives null instead of a wrapper.
                if (canvasHandler == null)
                    return null;

                return PdfRepeatCanvas.Create(m_pdfDocument, canvasHandler);
            }
        }

        /// <summary>
        /// Gets the PDF document header repeat canvas
        /// </summary>
        internal PdfDocumentHeader Header
        {
            get
            {
                // Returns null when the collection or its header is missing; GetHeader is called
                // twice and its failures are not converted.
                if (m_entities != null && m_entities.GetHeader() != null)
                    return new PdfDocumentHeader(m_pdfDocument, m_entities.GetHeader());

                return null;
            }
            set
            {
                try
                {
                    // A null value fails with NullReferenceException inside the try and is
                    // reported as DradaVexPdfException.
                    m_entities.SetHeader(value.Core);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)));
                }
            }
        }

        /// <summary>
        /// Gets the PDF document footer repeat canvas
        /// </summary>
        internal PdfDocumentFooter Footer
        {
            get
            {
                // Same null rules as Header: no collection or no footer gives null, and a new
                // wrapper is built per read.
                if (m_entities != null && m_entities.GetFooter() != null)
                    return new PdfDocumentFooter(m_pdfDocument, m_entities.GetFooter());

                return null;
            }
            set
            {
                try
                {
                    // A null value fails inside the try and is reported as DradaVexPdfException.
                    m_entities.SetFooter(value.Core);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)));
                }
            }
        }

        #endregion

        #region IEnumerator implementation

        /// <summary>
        /// Returns an enumerator that can iterate through the repeat canvases in collection
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Each call starts a fresh enumerator over the native GetCanvases result.
            return new RepeatCanvasEnumerator(this);
        }

        /// <summary>
        /// Adapts the native enumerator, wrapping each element when Current is read and converting
        /// any failure to DradaVexPdfException.
        /// </summary>
        private class RepeatCanvasEnumerator : IEnumerator
        {
            PdfRepeatCanvasCollection m_parent;
            private IEnumerator m_enumerator;

            public RepeatCanvasEnumerator(PdfRepeatCanvasCollection parent)
            {
                m_parent = parent;
                try
                {
                    m_enumerator = parent.m_entities.GetCanvases().GetEnumerator();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    return m_enumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                }
            }

            public void Reset()
            {
                try
                {
                    m_enumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
                }
            }

            public object Current
            {
                get
                {
                    object actionValue;
                    try
                    {
                        // Each native element is cast to RepeatingCanvas2; an element of another
                        // type fails the cast and is reported as DradaVexPdfException. A wrapper
                        // is created on every read of Current.
                        actionValue = PdfRepeatCanvas.Create(m_parent.m_pdfDocument, (RepeatingCanvas2)m_enumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                    }
                    return actionValue;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// For each overlay of the rendered canvas, builds a new event params object for the
        /// current page and raises it; if a handler sets CancelRepeating, the native state is
        /// marked cancelled. Later overlays still get their events after a cancel, and nothing here
        /// sets the cancel flag back to false. Example: with overlays A and B where only A cancels,
        /// SetCancel(true) is called once and B is still raised.
        /// </summary>
        private void OnCanvasPageRendering(CanvasEnumerationState p)
        {
            RepeatingCanvasInPdfPageEventParams pageEventParams = null;
            // foreach casts each overlay to PdfRepeatCanvas, so an overlay of another type throws
            // InvalidCastException here.
            foreach (PdfRepeatCanvas pdfRepeatCanvas in p.GetCanvas().Overlays)
            {
                // Relies on the native page index addressing the same page in m_pdfDocument.Pages.
                pageEventParams = new RepeatingCanvasInPdfPageEventParams(m_pdfDocument.Pages[p.PageIndex()], p.PageIndex());

                pdfRepeatCanvas.RaiseRepeatingPage(pageEventParams);

                if (pageEventParams.CancelRepeating)
                    p.SetCancel(true);
            }
        }

        #endregion
    }
}
