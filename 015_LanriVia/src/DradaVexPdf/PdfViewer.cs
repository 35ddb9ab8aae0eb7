using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// PdfViewer class
    /// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfViewer
    {
        private bool _hiddeToolbar;
        private bool _hideMenubar;
        private bool _hideWindowUI;
        private bool _fitWindow;
        private bool _centerWindow;
        private bool _displayDocTitle;
        private PdfFullScreenExitMode _fullscreenExitMode;
        private PdfReadingOrder _direction;
        private PdfPageMode _pageMode;

        /// <summary>
        /// Property HideToolbar implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether to hide the viewer application's toolbar when the produced PDF document is opened. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to hide the viewer application's toolbar; otherwise, false
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>true - hide the viewer application's toolbar, false - don't hide the toolbar</returns>
        public bool HideToolbar
        {
            get { return _hiddeToolbar; }
            set { _hiddeToolbar = value; }
        }

        /// <summary>
        /// Property HideMenuBar implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether to hide the viewer application's menu bar when the produced PDF document is opened. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to hide the viewer application's menu bar; otherwise, false
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>true - hide the viewer application's menu bar, false - don't hide the menu bar</returns>
        public bool HideMenuBar
        {
            get { return _hideMenubar; }
            set { _hideMenubar = value; }
        }

        /// <summary>
        /// Property HideWindowUI implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether to hide user interface elements in the document's window when the produced PDF document is opened. 
        /// This allows the PDF document to contain active elements that may need to fill the entire screen. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to hide user interface elements in the document's window; otherwise, false
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>true - hide user interface elements in the document's window, false - don't hide user interface elements in the document's window</returns>
        public bool HideWindowUI
        {
            get { return _hideWindowUI; }
            set { _hideWindowUI = value; }
        }

        /// <summary>
        /// Property FitWindow implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether to resize the document's window to fit the size of the first displayed page when the produced PDF document is opened. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to resize to document's window to fit the first displayed page; otherwise, false
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>true - resize the document's window to fit the first displayed page, false - don't resize the document's window</returns>
        public bool FitWindow
        {
            get { return _fitWindow; }
            set { _fitWindow = value; }
        }

        /// <summary>
        /// Property CenterWindow implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether to position the document's window in the center of the screen when the produced PDF document is opened. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to position the document's window in the center of the screen; otherwise, false
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>
        /// true - position the document's window in the center of the screen, false - don't position the document's window in the center of the screen
        /// </returns>
        public bool CenterWindow
        {
            get { return _centerWindow; }
            set { _centerWindow = value; }
        }

        /// <summary>
        /// Property DisplayDocTitle implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying whether the window's title bar of the viewer application should display the document title contained in the title
        /// tag of the PDF document. Default is false.
        /// </summary>
        /// <param name="value">
        /// true to display the document title in the document's title tag in the window's title bar
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>true - display the document title in the document's title tag in the window's title bar, false - don't display the document title</returns>
        public bool DisplayDocTitle
        {
            get { return _displayDocTitle; }
            set { _displayDocTitle = value; }
        }

        /// <summary>
        /// Property ExitFullScreenPageMode implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying which page to display when exiting full-screen mode. This entry is meaningful only if the PageMode
        /// entry is set to FullScreen.
        /// </summary>
        /// <param name="value">
        /// A PdfFullScreenExitMode enum value specifying the page to display when exiting full-screen mode
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>The PdfFullScreenExitMode enum value specifying the page to display when exiting full-screen mode</returns>
        public PdfFullScreenExitMode ExitFullScreenPageMode
        {
            get { return _fullscreenExitMode; }
            set { _fullscreenExitMode = value; }
        }

        /// <summary>
        /// Property Direction implementation
        /// <overloads>
        /// <summary>
        /// The predominant reading order for text as a hint to the viewer application when printing the pages of the produced PDF document.
        /// Default is left to right reading order.
        /// </summary>
        /// <param name="value">
        /// A PdfReadingOrder enum value specifying the predominant reading order for the text in the produced PDF document
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>The PdfReadingOrder enum value specifying the predominant reading order for the text in the produced PDF document</returns>
        public PdfReadingOrder Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        private PdfPageLayout _pageLayout = PdfPageLayout.OneColumn;

        /// <summary>
        /// Property PageMode implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying how the document should be displayed when the produced PDF document is opened.
        /// </summary>
        /// <param name="value">
        /// A PdfPageMode enum value specifying how the document should be displayed when opened
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>The PdfPageMode enum value specifying how the document should be displayed when opened</returns>
        public PdfPageMode PageMode
        {
            get { return _pageMode; }
            set { _pageMode = value; }
        }

        /// <summary>
        /// Property PageLayout implementation
        /// <overloads>
        /// <summary>
        /// A flag specifying the page layout to be used when the produced PDF document is opened. Default PdfPageLayout.OneColumn
        /// </summary>
        /// <param name="value">
        /// A PdfPageLayout enum value specifying the page layout to be used when the produced PDF document is opened
        /// </param>
        /// </overloads>
        /// </summary>
        /// <returns>The PdfPageLayout enum value specifying the page layout to be used when the produced PDF document is opened</returns>
        public PdfPageLayout PageLayout
        {
            get { return _pageLayout; }
            set { _pageLayout = value; }
        }
    }
}
