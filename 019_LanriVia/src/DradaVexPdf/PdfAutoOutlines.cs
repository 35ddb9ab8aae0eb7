namespace DradaVexPdf
{
    public class PdfAutoOutlines
    {
        bool outlineHeadingTags = false;
        bool hierarchicalOutlines = true;
        bool outlineEmptyText = true;
        string defaultOutlineText = "";

        int maxTextChars = -1;
        string[] outlinedElements;

        /// <summary>
        /// Use or not the heading html tags from the PDF document to create the outlines in the PDF document
        /// Default is false
        /// </summary>
        public bool OutlineHeadingTags
        {
            get { return outlineHeadingTags; }
            set { outlineHeadingTags = value; }
        }

        /// <summary>
        /// The outlines should be hierarchical or on one level
        /// Default is true
        /// </summary>
        public bool HierarchicalOutlines
        {
            get { return hierarchicalOutlines; }
            set { hierarchicalOutlines = value; }
        }

        /// <summary>
        /// An array of Html elements to automatically generate PDF outlines from. The "ol", "ul", "li" and "dl" html tags are not
        /// supported in this functionality
        /// </summary>
        public string[] OutlinedElements
        {
            get { return outlinedElements; }
            set { outlinedElements = value; }
        }

        /// <summary>
        /// The maximum formatted text length for the outline text
        /// </summary>
        public int MaxTextChars
        {
            get { return maxTextChars; }
            set { maxTextChars = value; }
        }

        /// <summary>
        /// Create an outline with an "Empty text" name for an element that doesn't have
        /// any text to format in the PDF document
        /// </summary>
        public bool OutlineEmptyText
        {
            get { return outlineEmptyText; }
            set { outlineEmptyText = value; }
        }

        /// <summary>
        /// The default outline text used when no text is available for formatting the outline element
        /// The Default value is an empty string and the PdfExceptions.OutlineTitleEmpty value from the translation table is used instead
        /// </summary>
        public string DefaultOutlineText
        {
            get { return defaultOutlineText; }
            set { defaultOutlineText = value; }
        }
    }
}
