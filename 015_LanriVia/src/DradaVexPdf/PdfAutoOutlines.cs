/*
 * Holds settings for automatic outlines as get/set properties over private fields, with no
 * validation or other logic of its own.
 */
namespace DradaVexPdf
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfAutoOutlines
    {
        #region Private Fields

        private bool m_outlineHeadingTags = false;
        private bool m_hierarchicalOutlines = true;
        private bool m_outlineEmptyText = false;
        private string m_defaultOutlineText;
        private int m_maxTextChars = -1;

        /// <summary>
        /// Stays null until assigned, because the constructor never sets it.
        /// </summary>
        private string[] m_outlinedElements;

        #endregion

        #region Public Properties

        public bool OutlineHeadingTags
        {
            get { return m_outlineHeadingTags; }
            set { m_outlineHeadingTags = value; }
        }

        public bool HierarchicalOutlines
        {
            get { return m_hierarchicalOutlines; }
            set { m_hierarchicalOutlines = value; }
        }

        public string[] OutlinedElements
        {
            get { return m_outlinedElements; }
            // The setter keeps the caller's array reference, so later edits to that array show
            // through this property.
            set { m_outlinedElements = value; }
        }

        public int MaxTextChars
        {
            get { return m_maxTextChars; }
            // Accepts any int, including negatives and zero; a new instance holds -1.
            set { m_maxTextChars = value; }
        }

        public bool OutlineEmptyText
        {
            get { return m_outlineEmptyText; }
            set { m_outlineEmptyText = value; }
        }

        public string DefaultOutlineText
        {
            get { return m_defaultOutlineText; }
            set { m_defaultOutlineText = value; }
        }

        #endregion

        #region Constructor

        public PdfAutoOutlines()
        {
            m_hierarchicalOutlines = true;
            // Overrides the field's initializer of false, so a new instance reports true.
            m_outlineEmptyText = true;

            // Replaces the field's null default, so DefaultOutlineText returns an empty string
            // until set.
            this.m_defaultOutlineText = string.Empty;
            this.m_maxTextChars = -1;
        }

        #endregion 
    }
}
