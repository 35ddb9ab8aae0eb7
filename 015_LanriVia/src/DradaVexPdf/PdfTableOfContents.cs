/*
 * Holds the settings of a table of contents as plain fields behind properties: entry and title
 * options, table styles, width, header and footer display, page numbering and background colour.
 * Styles for entries and for their page numbers are kept per level in two hashtables, which the
 * constructor fills with empty strings for levels 1 to 6. TablePageIndex and TablePageCount have
 * no setters, so they change only through their internal fields.
 */
using System.Drawing;
using System.Collections;

namespace DradaVexPdf
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfTableOfContents
	{
		/// <summary>
		/// Fields the constructor does not set keep the language defaults: false for this flag and
		/// for exclusivePageNumbering, and 0 for tableWidth and firstPageIndex.
		/// </summary>
		private bool createEntriesForHeadingTags;
		private int maxTextChars;
		private bool addPageNumbers;
		private string tableTitle;
		private string tableTitleStyle;
		private string tableStyle;
		private int tableWidth;
		private bool displayHeader;
		private bool displayFooter;
		private bool exclusivePageNumbering;
		private int firstPageIndex;
		/// <summary>
		/// Keys are boxed int levels and values are style strings; both style setters store an
		/// empty string in place of null.
		/// </summary>
		internal Hashtable tocEntryStyles;
		internal Hashtable pageNumberStyles;
		internal int tablePageIndex;
		internal int tablePageCount;
		private Color backgroundColor;

		public bool TocEntriesForHeadingTags
		{
			get { return createEntriesForHeadingTags; }
			set { createEntriesForHeadingTags = value; }
		}

		public int MaxTextChars
		{
			get { return maxTextChars; }
			set { maxTextChars = value; }
		}

		public bool AddPageNumbers
		{
			get { return addPageNumbers; }
			set { addPageNumbers = value; }
		}

		public string TableTitle
		{
			get { return tableTitle; }
			set { tableTitle = value; }
		}

		public string TableTitleStyle
		{
			get { return tableTitleStyle; }
			set { tableTitleStyle = value; }
		}


		public string TableStyle
		{
			get { return tableStyle; }
			set { tableStyle = value; }
		}

		/// <summary>
		/// Any level is accepted, so a level outside 1 to 6 adds a new key; SetTocEntryStyle(2,
		/// null) leaves "" at key 2.
		/// </summary>
		public void SetTocEntryStyle(int tocEntryLevel, string tocEntryStyle)
		{
			tocEntryStyles[tocEntryLevel] = tocEntryStyle == null ? string.Empty : tocEntryStyle;
		}

		public void SetPageNumberStyle(int tocEntryLevel, string pageNumberStyle)
		{
			pageNumberStyles[tocEntryLevel] = pageNumberStyle == null ? string.Empty : pageNumberStyle;
		}

		public int TableWidth
		{
			get { return tableWidth; }
			set { tableWidth = value; }
		}

		public bool DisplayHeader
		{
			get { return displayHeader; }
			set { displayHeader = value; }
		}

		public bool DisplayFooter
		{
			get { return displayFooter; }
			set { displayFooter = value; }
		}

		public bool ExclusivePageNumbering
		{
			get { return exclusivePageNumbering; }
			set { exclusivePageNumbering = value; }
		}

		public int FirstPageIndex
		{
			get { return firstPageIndex; }
			set { firstPageIndex = value; }
		}

		public int TablePageIndex
		{
			get { return tablePageIndex; }
		}

		public int TablePageCount
		{
			get { return tablePageCount; }
		}

		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; }
		}

		internal PdfTableOfContents()
		{
			maxTextChars = -1;
			addPageNumbers = true;
			tableTitle = string.Empty;
			tableTitleStyle = string.Empty;
			tableStyle = string.Empty;
			displayHeader = true;
			displayFooter = true;
			tocEntryStyles = new Hashtable();
			pageNumberStyles = new Hashtable();
			// tablePageCount is not assigned here and so starts at 0.
			tablePageIndex = -1;
			backgroundColor = Color.Empty;

			// Filling levels 1 to 6 makes a lookup for any of these levels return a string, since
			// a Hashtable returns null for a key that was never stored.
			tocEntryStyles[1] = string.Empty;
			tocEntryStyles[2] = string.Empty;
			tocEntryStyles[3] = string.Empty;
			tocEntryStyles[4] = string.Empty;
			tocEntryStyles[5] = string.Empty;
			tocEntryStyles[6] = string.Empty;

			pageNumberStyles[1] = string.Empty;
			pageNumberStyles[2] = string.Empty;
			pageNumberStyles[3] = string.Empty;
			pageNumberStyles[4] = string.Empty;
			pageNumberStyles[5] = string.Empty;
			pageNumberStyles[6] = string.Empty;
		}
	}
}
