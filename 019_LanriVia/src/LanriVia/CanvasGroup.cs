using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// A group of canvases repeated on the pages of a PDF document: a header, a footer and other canvases.
    /// </summary>
    internal class CanvasGroup
    {
        #region Private Fields

        // the header canvas
        RepeatingCanvas2 header = null;

        // the footer canvas
        RepeatingCanvas2 footer = null;

        // the canvas of the first page
        RepeatingCanvas2 firstPage = null;

        // the canvas of the last page
        RepeatingCanvas2 lastPage = null;

        // the elements that are repeated on each page of this group
        CanvasCollection elements = null;

        // the walker used to create the canvases
        ElementWalker document = null;

        #endregion //Private Fields


        /// <summary>
        /// Raised when the header or the footer is changed
        /// </summary>
        protected internal event EventHandler Changed;


        #region Constructors

        /// <summary>
        /// Create a new canvas group
        /// </summary>
        /// <param name="document">The element walker</param>
        public CanvasGroup(ElementWalker document)
        {
            int x = 0;
            if (document == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", x));

            this.document = document;
        }

        #endregion //Constructors


        #region Properties

        /// <summary>
        /// The header canvas
        /// </summary>
        public RepeatingCanvas2 Header
        {
            get { return this.header; }
            set
            {
                if (this.header == value)
                    return;

                if (this.header != null)
                    this.header.changeNotifier = null;

                this.header = value;

                if (this.header != null)
                {
                    this.header.changeNotifier = this;
                    this.header.Scope = CanvasAction.Header;
                }

                this.OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The footer canvas
        /// </summary>
        public RepeatingCanvas2 Footer
        {
            get { return this.footer; }
            set
            {
                if (this.footer == value)
                    return;

                if (this.footer != null)
                    this.footer.changeNotifier = null;

                this.footer = value;

                if (this.footer != null)
                {
                    this.footer.changeNotifier = this;
                    this.footer.Scope = CanvasAction.Footer;
                }

                this.OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The canvas of the first page
        /// </summary>
        public RepeatingCanvas2 FirstPage
        {
            get { return this.firstPage; }
        }

        /// <summary>
        /// The canvas of the last page
        /// </summary>
        public RepeatingCanvas2 LastPage
        {
            get { return this.lastPage; }
        }

        /// <summary>
        /// The canvas at the given index
        /// </summary>
        /// <param name="index">The requested index</param>
        /// <returns>The canvas at the specified index</returns>
        public RepeatingCanvas2 this[int index]
        {
            get { return this.Canvases[index]; }
        }

        /// <summary>
        /// The number of canvases in the group
        /// </summary>
        public int Count
        {
            get { return this.Canvases.Count; }
        }

        /// <summary>
        /// The canvases repeated on each page
        /// </summary>
        public CanvasCollection Canvases
        {
            get
            {
                if (this.elements == null)
                    this.elements = new CanvasCollection();

                return this.elements;
            }
        }

        #endregion //Properties


        #region Public Methods

        /// <summary>
        /// Add a canvas to the group
        /// </summary>
        /// <param name="size">The size of the canvas</param>
        /// <returns>pdf canvas</returns>
        public RepeatingCanvas2 AddCanvas(SizeF size)
        {
            RepeatingCanvas2 canvas = new RepeatingCanvas2(this.document, size);
            this.Canvases.Add(canvas);
            return canvas;
        }

        /// <summary>
        /// Add a canvas to the group
        /// </summary>
        /// <param name="rect">Specifies the position and the size of the canvas</param>
        /// <returns>pdf canvas</returns>
        public RepeatingCanvas2 AddCanvas(RectangleF rect)
        {
            RepeatingCanvas2 canvas = new RepeatingCanvas2(this.document, rect);
            this.Canvases.Add(canvas);
            return canvas;
        }

        #endregion //Public Methods


        #region Private Methods

        private void RaiseChanged(EventArgs e)
        {
            if (this.Changed != null)
                this.Changed(this, e);
        }

        internal virtual void OnChanged(EventArgs e)
        {
            this.RaiseChanged(e);
        }

        #endregion //Private Methods
    }
}
