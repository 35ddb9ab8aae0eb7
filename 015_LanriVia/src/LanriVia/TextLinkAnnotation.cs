using System;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// A link element that holds a link text and writes it into the pdf document
    /// </summary>
    internal class TextLinkAnnotation : RepeatingCanvas3, IAnnotation, IDrawable
    {
        /// <summary>
        /// The link text
        /// </summary>
        private string linkText;

        /// <summary>
        /// The entries to be added into the pdf document
        /// </summary>
        private PdfDictionary entries;

        /// <summary>
        /// Gets the link text
        /// </summary>
        public string GetLinkText()
        {
            return linkText;
        }

        /// <summary>
        /// Sets the link text
        /// </summary>
        public void SetLinkText(string value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringCannotBeNullOrEmpty", 16));
            }

            if (value.Length == 0)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringCannotBeNullOrEmpty", 16));
            }

            if (linkText != value)
            {
                linkText = value;
            }
        }

        /// <summary>
        /// Gets the object type, Link or Bookmark. Used to avoid type casting.
        /// </summary>
        public override ElementKind GetDefaultKind()
        {
            return ElementKind.Link;
        }

        /// <summary>
        /// The contructor
        /// </summary>
        /// <param name="linkBounds">The bounds of the link in PDF</param>
        /// <param name="parent">The parent of the link</param>
        /// <param name="text">The link text</param>
        public TextLinkAnnotation(RectangleF linkBounds, AnnotationParent parent, string text) : base(parent, linkBounds)
        {
            if (text == null || text.Length == 0)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringCannotBeNullOrEmpty", 18));
            }

            linkText = text;
            CreateEntries();
        }

        /// <summary>
        /// Writes the link into the pdf document
        /// </summary>
        /// <param name="p">The writer of the pdf document</param>
        public override void WriteObject(FilteredStreamWriter p)
        {
            if (p == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("PdfTemplateObject", 11));
            }
            UpdateEntries();
            base.WriteObject(p);
        }

        /// <summary>
        /// Builds the entries
        /// </summary>
        private void CreateEntries()
        {
            entries = new PdfDictionary();
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HMacroSection", 2), entries);
        }


        /// <summary>
        /// Updates the entries with the link text
        /// </summary>
        private void UpdateEntries()
        {
            TextElement textElement;

            if (!entries.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringMacroPageIndex", 7)))
            {
                textElement = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringMacroPageIndex", 7));
                entries.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HtmlStringMacroPageIndex", 7), textElement);
            }

            PdfString linkTextString = new PdfString(GetLinkText());
            entries.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HMacroContentSection", 7), linkTextString);
        }
    }
}
