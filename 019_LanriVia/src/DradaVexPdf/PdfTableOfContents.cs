#region Using directives

using System;
using System.Collections;
using System.Drawing;

#endregion

namespace DradaVexPdf
{
    /// <summary>
    /// Is the object used to customize the HTML text of the Table of Contents
    /// </summary>
    public class PdfTableOfContents
    {
        #region Private Fields

        bool tocEntriesForHeadingTags = false; // use HTML heading tags to create TOC entries
        int maxTextChars = -1; // maximum characters to use from each HTML heading

        bool addPageNumbers = true; // add page numbers

        string tableTitle = "Contents"; // the table of contents title
        string tableTitleStyle = String.Empty; // CSS style for the TOC title
        string tableStyle = String.Empty; // CSS style for the TOC table

        internal Hashtable TocEntryStyles = new Hashtable(); // CSS styles per TOC entry levels

        internal Hashtable PageNumberStyles = new Hashtable(); // CSS styles per TOC entry levels page numbers

        int tableWidth; // TOC table width

        bool displayHeader = true; // whether to display the header on the TOC

        bool displayFooter = true; // whether to display the footer on the TOC

        bool exclusivePageNumbering = false; // whether to use the current page number placeholder to display the page number on TOC

        int firstPageIndex; // first TOC page index to add page numbers from

        internal int TableStartPageIndex = -1; // TOC page index in the built TOC document
        internal int TablePageTotal; // total number of pages for the TOC

        Color backgroundColor = Color.Empty; // the background color of the TOC

        #endregion

        /// <summary>
        /// Initalize the TOC
        /// </summary>
        internal PdfTableOfContents()
        {
            TocEntryStyles[1] = String.Empty;
            TocEntryStyles[2] = String.Empty;
            TocEntryStyles[3] = String.Empty;
            TocEntryStyles[4] = String.Empty;
            TocEntryStyles[5] = String.Empty;
            TocEntryStyles[6] = String.Empty;

            PageNumberStyles[1] = String.Empty;
            PageNumberStyles[2] = String.Empty;
            PageNumberStyles[3] = String.Empty;
            PageNumberStyles[4] = String.Empty;
            PageNumberStyles[5] = String.Empty;
            PageNumberStyles[6] = String.Empty;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether a heading tag (H1-H6) should be used for Table of Contents entries
        /// </summary>
        public bool TocEntriesForHeadingTags
        {
            get { return tocEntriesForHeadingTags; }
            set { tocEntriesForHeadingTags = value; }
        }

        /// <summary>
        /// Gets or sets the maximum characters to use from a heading tag for Table of Contents entries
        /// </summary>
        public int MaxTextChars
        {
            get { return maxTextChars; }
            set { maxTextChars = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add page numbers to Table of Contents entries
        /// </summary>
        public bool AddPageNumbers
        {
            get { return addPageNumbers; }
            set { addPageNumbers = value; }
        }

        /// <summary>
        /// Gets or sets if exists the content to be used for Table of Contents title (the default value is 'Contents')
        /// </summary>
        public string TableTitle
        {
            get { return tableTitle; }
            set { tableTitle = value; }
        }

        /// <summary>
        /// Gets or sets the CSS style to be applied to Table of Contents title
        /// </summary>
        public string TableTitleStyle
        {
            get { return tableTitleStyle; }
            set { tableTitleStyle = value; }
        }

        /// <summary>
        /// Gets or sets the CSS style to be applied to Table of Contents table
        /// </summary>
        public string TableStyle
        {
            get { return tableStyle; }
            set { tableStyle = value; }
        }

        /// <summary>
        /// Sets the CSS style to be applied to a certain level Table of Contents entries
        /// </summary>
        /// <param name="tocEntryLevel">Table of Contents entry level (from 1 to 6)</param>
        /// <param name="tocEntryStyle">CSS style</param>
        public void SetTocEntryStyle(int tocEntryLevel, string tocEntryStyle)
        {
            TocEntryStyles[tocEntryLevel] = tocEntryStyle == null ? String.Empty : tocEntryStyle;
        }

        /// <summary>
        /// Sets the CSS style to be applied to a certain level Table of Contents entries page numbers
        /// </summary>
        /// <param name="tocEntryLevel">Table of Contents entry level (from 1 to 6)</param>
        /// <param name="pageNumberStyle">CSS style</param>
        public void SetPageNumberStyle(int tocEntryLevel, string pageNumberStyle)
        {
            PageNumberStyles[tocEntryLevel] = pageNumberStyle == null ? String.Empty : pageNumberStyle;
        }

        /// <summary>
        /// Gets or sets the table width of the Table of Contents table
        /// </summary>
        public int TableWidth
        {
            get { return tableWidth; }
            set { tableWidth = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header should be displayed on the Table of Contents document pages. By default this property is true
        /// </summary>
        public bool DisplayHeader
        {
            get { return displayHeader; }
            set { displayHeader = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the footer should be displayed on the Table of Contents document pages. By default this property is true
        /// </summary>
        public bool DisplayFooter
        {
            get { return displayFooter; }
            set { displayFooter = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use the current persent placeholder for Table of Contents page numbers
        /// For this option to work the HeaderTemplateHtml should contain the current page index placeholder
        /// </summary>
        public bool ExclusivePageNumbering
        {
            get { return exclusivePageNumbering; }
            set { exclusivePageNumbering = value; }
        }

        /// <summary>
        /// Gets or sets the first Table of Contents page index to add page numbers from (if <see cref="PdfTableOfContents.AddPageNumbers"/> is true)
        /// </summary>
        public int FirstPageIndex
        {
            get { return firstPageIndex; }
            set { firstPageIndex = value; }
        }

        /// <summary>
        /// Gets the Table of Conents page index in buit document (0 based). This property is available after the pdf document was built 
        /// </summary>
        public int TablePageIndex
        {
            get { return TableStartPageIndex; }
        }

        /// <summary>
        /// Gets the total number of pages used for the Table of Contents table
        /// </summary>
        public int TablePageCount
        {
            get { return TablePageTotal; }
        }

        /// <summary>
        /// Gets or sets the background color of the Table of Contents area. By default, no background color is used
        /// </summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        #endregion
    }
}
