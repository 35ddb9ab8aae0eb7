namespace DradaVexPdf
{
	/// <summary>
	/// Defines properties that specify if and how to create automatically outlines for the pages of a document.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfAutoOutlines
	{
		public PdfAutoOutlines()	
		{
			_hierarchicalOutlines = true;
			_outlineEmptyText = true;
			_defaultOutlineText = RepeatingCanvasInPdfPageEventParams.DecodeString("", 16);
			_maxTextChars = -1;
		}


		private bool _outlineHeadingTags;
		/// <summary>
		/// Gets or sets a value indicating whether outlines are created for the Html heading tags
		/// H1, H2, H3, H4, H5 and H6. By default this property is false.
		/// </summary>
		public bool OutlineHeadingTags
		{
			get { return _outlineHeadingTags; }
			set { _outlineHeadingTags = value; }
		}


		private bool _hierarchicalOutlines;
		/// <summary>
		/// Gets or sets a value indicating whether outlines are created in a hierarchical structure.
		/// By default this property is set on true.
		/// </summary>
		public bool HierarchicalOutlines
		{
			get { return _hierarchicalOutlines; }
			set { _hierarchicalOutlines = value; }
		}


		private string[] _outlinedElements;
		/// <summary>
		/// Gets or sets an array of Html element identifiers for which outlines are created.
		/// By default this property is null.
		/// </summary>
		public string[] OutlinedElements
		{
			get { return _outlinedElements; }
			set { _outlinedElements = value; }
		}


		private int _maxTextChars;
		/// <summary>
		/// Gets or sets a value indicating the maximum number of characters in a string used for
		/// an outline entry. The string is taken from the Html element used as outline. The default
		/// value is -1, specifying that there is no limit for the number of characters in the string.
		/// </summary>
		public int MaxTextChars
		{
			get { return _maxTextChars; }
			set { _maxTextChars = value; }
		}


		private bool _outlineEmptyText;
		/// <summary>
		/// Gets or sets a value indicating whether to create outlines for Html elements in the rendered document
		/// that contain no text. By default this property is set on true.
		/// </summary>
		public bool OutlineEmptyText
		{
			get { return _outlineEmptyText; }
			set { _outlineEmptyText = value; }
		}


		private string _defaultOutlineText;
		/// <summary>
		/// Gets or sets the default outline text when no text is found in the element used for outline entry.
		/// </summary>
		public string DefaultOutlineText
		{
			get { return _defaultOutlineText; }
			set { _defaultOutlineText = value; }
		} 
	}
}
