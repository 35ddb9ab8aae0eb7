/*
 * Carries a visibility flag, a level and a PdfContext that are fixed at construction, plus one
 * settable flag, DocumentExceedsMaxPages.
 */
namespace LanriVia
{
    internal class RenderState
    {

        public RenderState(bool isVisible, int level, PdfContext style)
        {
            this.isVisible = isVisible;
            this.level = level;
            this.style = style;
        }

        /// <summary>
        /// This is the only mutable member; it stays false until a caller sets it.
        /// </summary>
        public bool DocumentExceedsMaxPages
        {
            get
            {
                return this.documentExceedsMaxPages;
            }
            set
            {
                this.documentExceedsMaxPages = value;
            }
        }

        public int Level
        {
            get
            {
                return this.level;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
        }

        public PdfContext Style
        {
            get
            {
                return this.style;
            }
        }

        // private members
        private bool documentExceedsMaxPages;
        private bool isVisible;
        private PdfContext style;
        /// <summary>
        /// The -1 default is always replaced by the constructor.
        /// </summary>
        private int level = -1;
    }
}
