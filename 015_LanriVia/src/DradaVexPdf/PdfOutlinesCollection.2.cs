using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a collection of outlines of a Pdf document
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]    
    public class PdfOutlinesCollection : IEnumerable
    {
        #region Fields
        private PdfDocument pdfDocument;        // the parent document
        internal LanriVia.IRepeatingCanvas implementation;
        #endregion

        #region Constructors
        private PdfOutlinesCollection()
        {
        }

        internal PdfOutlinesCollection(PdfDocument pdfDocument)
        {
            this.pdfDocument = pdfDocument;
            implementation = pdfDocument.ᜋ.mj();
        }

        internal static PdfOutlinesCollection Create(PdfDocument document, LanriVia.IRepeatingCanvas outlines)
        {
            if (outlines == null)
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 10)));

            PdfOutlinesCollection tmp = new PdfOutlinesCollection();
            tmp.implementation = outlines;
            tmp.pdfDocument = document;

            return (tmp);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the document of the Outline collection.
        /// </summary>
        public PdfDocument PdfDocument
        {
            get
            {
                return (pdfDocument);
            }
        }   
     
        /// <summary>
        /// Gets the number of outlines in the collection.
        /// </summary>
        public int Count
        {
            get      
            {
                try
                {
                    return (implementation.Count);
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 5)));
                } 
            }
        }

        /// <summary>
        /// Get the outline at the specified index.
        /// </summary>
        public PdfOutline this[int index]
        {
            get
            {
                LanriVia.CanvasGroup outline;
                try
                {
                    outline = implementation.ᨇ(index);
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 12)));
                }

                if (outline == null)
                    return null;
                else
                    return PdfOutline.Create(pdfDocument, outline);
            }
        }        
        #endregion

        #region Public methods
        /// <summary>
        /// Adds an outline as a child of the root outline of the document.
        /// </summary>
        /// <param name="text">The text of the outline</param>
        /// <param name="destination">The destination of the outline</param>
        /// <returns>The newly created outline</returns>        
        public PdfOutline AddOutline(String text, PdfDestination destination)
        {
            LanriVia.CanvasGroup outline;

            try
            {
                outline = implementation.ᨉ(text, (destination == null) ? null : (destination.ᜁ));                
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 9)));
            }

            return PdfOutline.Create(pdfDocument, outline);
        }

        /// <summary>
        /// Adds an outline at a specified position as a child of the root outline.
        /// </summary>
        /// <param name="index">The index in parent's outlines</param>
        /// <param name="text">The text of the outline</param>
        /// <param name="destination">The destination of the outline</param>
        /// <returns>The newly created outline</returns>        
        public PdfOutline AddOutlineAtIndex(int index, String text, PdfDestination destination)
        {
            LanriVia.CanvasGroup outline;

            try
            {
                outline = implementation.ᨍ(index, text, (destination == null) ? null : (destination.ᜁ));
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 19),
                    ex.Message));
            }

            return PdfOutline.Create(pdfDocument, outline);
        }

        /// <summary>
        /// Removes the specified outline from its parent outlines collection.
        /// </summary>
        /// <param name="outline">The outline to be removed</param>
        public void RemoveOutline(PdfOutline outline)
        {
            try
            {
                implementation.ᨌ(outline.nativeOutline);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 8)));
            }
        }

        /// <summary>
        /// Removes the outline at specified index from the outline's parent outlines collection.
        /// </summary>
        /// <param name="index">The zero based index of the outline that will be removed</param>
        public void RemoveOutline(int index)
        {
            try
            {
                implementation.ᨌ(this[index].nativeOutline);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 11)));
            }
        }

        /// <summary>
        /// Removes all outlines from the document.
        /// </summary>
        public void RemoveAll()
        {
            try
            {
                while (implementation.Count > 0)
                    implementation.ᨌ(implementation.ᨇ(0));
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 10)));
            }
        }                      
        #endregion            

        #region IEnumerable Members
        /// <summary>
        /// Gets an enumerator
        /// </summary>
        /// <returns>An enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return (new OutlineEnumerator(this));
        }
        #endregion

        #region Private classes and methods
        private class OutlineEnumerator : IEnumerator
        {
            private PdfOutlinesCollection parent;
            private IEnumerator enumerator;

            public OutlineEnumerator(PdfOutlinesCollection parent)
            {
                this.parent = parent;
                try
                {
                    enumerator = parent.implementation.ᨐ();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 6));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    return enumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17));
                }
            }

            public void Reset()
            {
                try
                {
                    enumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 7));
                }
            }

            public object Current
            {
                get
                {
                    object tmp;

                    try
                    {
                        tmp = PdfOutline.Create(parent.PdfDocument, (LanriVia.CanvasGroup)enumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 1));
                    }

                    return tmp;
                }
            }
        }
        #endregion
    }
}
