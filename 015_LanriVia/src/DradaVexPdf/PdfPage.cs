using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// The PdfPage class exposes the properties and methods used to customize a PDF page and to add
    /// content to a PDF page
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPage : PdfCanvas
    {
        internal AnnotationParent Implementation;

        private PdfPage() { }

        internal static PdfPage Create(PdfDocument A_0, AnnotationParent A_1)
        {
            PdfPage page = new PdfPage();
            page.Document2 = A_0;
            page.Implementation = A_1;
            page.Engine = A_1.Renderer();

            return page;
        }

        /// <summary>
        /// Gets the ParentDocument of this page.
        /// </summary>
        public PdfDocument Document { get { return this.ParentDocument; } }

        /// <summary>
        /// Gets a value indicating if this is an external page
        /// <para>External pages are added to a document with the PdfDocument or PdfNup AddPage method having a 
        /// canvas width and a canvas height </para>        
        /// </summary>
        public bool ExternalPage
        {
            get
            {
                RepeatingCanvas5 variable = this.Implementation as RepeatingCanvas5;
                if (variable != null)
                {
                    return variable.IsInitialized();
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the index of this page in the ParentDocument pages collection
        /// </summary>
        public int Index
        {
            get { return ParentDocument.Pages.IndexOf(this); }
        }

        /// <summary>
        /// Specifies the size of the page
        /// </summary>
        public PdfPageSize Size
        {
            get
            {
                SizeF variable = Implementation.BoxSize();
                return new PdfPageSize(variable.Width, variable.Height);
            }
        }

        /// <summary>
        /// Specifies the orientation of the page
        /// </summary>
        public PdfPageOrientation Orientation
        {
            get
            {
                return PdfEnumConverter.ToPublicPageOrientation(Implementation.GetPosition());
            }
            set
            {
                Implementation.SetPosition(PdfEnumConverter.ToInternalPageOrientation(value));
            }
        }

        /// <summary>
        /// Specifies the rotation of the page
        /// </summary>
        public PdfPageRotation Rotation
        {
            get
            {
                return PdfEnumConverter.ToPublicPageRotation(Implementation.ResolveUnit());
            }
            set
            {
                Implementation.SetUnitValue(PdfEnumConverter.ToInternalPageRotation(value));
            }
        }

        /// <summary>
        /// Gets the page margins (the margins defined at the end of the page processing)
        /// </summary>
        public PdfDocumentMargins Margins { get { return new PdfDocumentMargins(Implementation.Style()); } }

        /// <summary>
        /// Specifies if the top repeating header and bottom repeating footer are displayed on this page
        /// </summary>
        public bool DisplayHeader
        {
            get { return !Implementation.IsVisible(); }
            set { Implementation.SetVisible(!value); }
        }

        /// <summary>
        /// Specifies if the top repeating header and bottom repeating footer are displayed on this page
        /// </summary>
        public bool DisplayFooter
        {
            get { return !Implementation.HasTopBorder(); }
            set { Implementation.SetTopBorder(!value); }
        }

        /// <summary>
        /// Creates a header canvas for this page
        /// <para>This method can only be called in the PreRenderPage event handler</para>
        /// </summary>
        /// <param name="height">the height of the header</param>
        /// <returns>the new header</returns>
        public PdfDocumentHeader CreateHeaderCanvas(float height)
        {
            PdfDocument pdfDoc = Document;
            RectangleF canvasRect = DrawableRectangle;
            PdfRepeatCanvas repcan = pdfDoc.CreateHeaderCanvas(canvasRect.Width, height);
            Header = new PdfDocumentHeader(repcan.Document2, repcan.Core);
            return Header;
        }

        /// <summary>
        /// Creates a footer canvas for this page
        /// <para>This method can only be called in the PreRenderPage event handler</para>
        /// </summary>
        /// <param name="height">the height of the footer</param>
        /// <returns>the new footer</returns>
        public PdfDocumentFooter CreateFooterCanvas(float height)
        {
            PdfDocument pdfDoc = Document;
            RectangleF canvasRect = DrawableRectangle;
            PdfRepeatCanvas repcan = pdfDoc.CreateFooterCanvas(canvasRect.Width, height);
            Footer = new PdfDocumentFooter(repcan.Document2, repcan.Core);
            return Footer;
        }

        /// <summary>
        /// Specifies the header to use on this page
        /// <para>This property can only be set in the PreRenderPage event handler</para>
        /// </summary>
        public PdfDocumentHeader Header
        {
            get
            {
                return Implementation.Header() == null ? null : new PdfDocumentHeader(Document2, Implementation.Header());
            }
            set
            {
                try
                {
                    Implementation.SetHeader(value.Core);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(
                        RepeatingCanvasInPdfPageEventParams.DecodeString("ⴳⴰⴲⴸⵟⵢⵤⴴⵉⵑⵎⵊⴼⴱⴻⴹⵎⵓⵉⵍⵊⵚⵝⵘⴳⵈⴺⴸⵓⵤⵣⵐⴲⵜ", 17), new object[0]));
                }
            }
        }

        /// <summary>
        /// Specifies the footer to use on this page
        /// <para>This property can only be set in the PreRenderPage event handler</para>
        /// </summary>
        public PdfDocumentFooter Footer
        {
            get
            {
                return Implementation.Footer() == null ? null : new PdfDocumentFooter(Document2, Implementation.Footer());
            }
            set
            {
                try
                {
                    Implementation.SetFooter(value.Core);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(
                        RepeatingCanvasInPdfPageEventParams.DecodeString("ⴳⴰⴲⴸⵟⵢⵤⵙⴰⴱⵔⵗⴹⵉⵑⵎⵊⴼⴱⴻⴹⵎⵓⵉⵍⵊⵚⵝⵘⴳⵈⴺⴸⵓⵤⵣⵐⴲⵜ", 13), new object[0]));
                }
            }
        }

        #region Methods

        /// <summary>
        /// Runs the layout engine on a PDF object that is not added to a layout document
        /// to simulate adding the object to a document and calculate the bounding rectangle
        /// for the object
        /// </summary>
        /// <param name="pdfObject">the PDF object to layout on the canvas</param>
        public override PdfLayoutInfo Layout(PdfObject pdfObject)
        {
            return pdfObject.LayoutObject(this);
        }

        #endregion 
    }

    /// <summary>
    /// The PdfPageSize class provides the common page sizes in points (inches * 72)
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPageSize
    {
        private float width;
        private float height;

        /// <summary>
        /// Default constructor (sets page size to A4)
        /// </summary>
        public PdfPageSize()
        {
            width = A4.Width;
            height = A4.Height;
        }

        /// <summary>
        /// The PdfPageSize constructor
        /// </summary>
        /// <param name="width">the page width in points</param>
        /// <param name="height">the page height in points</param>
        public PdfPageSize(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Gets or sets the page width in points (inches * 72)
        /// </summary>
        public float Width 
        { 
            get 
            {
                return width;            
            } 
            set 
            {
                width = value;
            } 
        }

        /// <summary>
        /// Gets or sets the page height in points (inches * 72)
        /// </summary>
        public float Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// A0 page size (2380 x 3368)
        /// <para>841 x 1189 mm</para>
        /// </summary>
        public static readonly PdfPageSize A0 = new PdfPageSize(2380, 3368);
        
        /// <summary>
        /// A1 page size (1684 x 2380)
        /// <para>594 x 841 mm</para>
        /// </summary>
        public static readonly PdfPageSize A1 = new PdfPageSize(1684, 2380);

        /// <summary>
        /// A2 page size (1190 x 1684)
        /// <para>420 x 594 mm</para>
        /// </summary>
        public static readonly PdfPageSize A2 = new PdfPageSize(1190, 1684);

        /// <summary>
        /// A3 page size (842 x 1190)
        /// <para>297 x 420 mm</para>
        /// </summary>
        public static readonly PdfPageSize A3 = new PdfPageSize(842, 1190);

        /// <summary>
        /// A4 page size (595 x 842)
        /// <para>210 x 297 mm</para>
        /// </summary>
        public static readonly PdfPageSize A4 = new PdfPageSize(595, 842);

        /// <summary>
        /// A5 page size (421 x 595)
        /// <para>148 x 210 mm</para>
        /// </summary>
        public static readonly PdfPageSize A5 = new PdfPageSize(421, 595);

        /// <summary>
        /// A6 page size (297 x 421)
        /// <para>105 x 148 mm</para>
        /// </summary>
        public static readonly PdfPageSize A6 = new PdfPageSize(297, 421);

        /// <summary>
        /// A7 page size (210 x 297)
        /// <para>74 x 105 mm</para>
        /// </summary>
        public static readonly PdfPageSize A7 = new PdfPageSize(210, 297);

        /// <summary>
        /// A8 page size (148 x 210)
        /// <para>52 x 74 mm</para>
        /// </summary>
        public static readonly PdfPageSize A8 = new PdfPageSize(148, 210);

        /// <summary>
        /// A9 page size (105 x 148)
        /// <para>37 x 52 mm</para>
        /// </summary>
        public static readonly PdfPageSize A9 = new PdfPageSize(105, 148);

        /// <summary>
        /// A10 page size (74 x 105)
        /// <para>26 x 37 mm</para>
        /// </summary>
        public static readonly PdfPageSize A10 = new PdfPageSize(74, 105);

        /// <summary>
        /// B0 page size (2836 x 4008)
        /// <para>1,000 x 1,414 mm</para>
        /// </summary>
        public static readonly PdfPageSize B0 = new PdfPageSize(2836, 4008);

        /// <summary>
        /// B1 page size (2004 x 2836)
        /// <para>707 x 1,000 mm</para>
        /// </summary>
        public static readonly PdfPageSize B1 = new PdfPageSize(2004, 2836);

        /// <summary>
        /// B2 page size (1418 x 2004)
        /// <para>500 x 707 mm</para>
        /// </summary>
        public static readonly PdfPageSize B2 = new PdfPageSize(1418, 2004);

        /// <summary>
        /// B3 page size (1002 x 1418)
        /// <para>353 x 500 mm</para>
        /// </summary>
        public static readonly PdfPageSize B3 = new PdfPageSize(1002, 1418);

        /// <summary>
        /// B4 page size (709 x 1002)
        /// <para>250 x 353 mm</para>
        /// </summary>
        public static readonly PdfPageSize B4 = new PdfPageSize(709, 1002);

        /// <summary>
        /// B5 page size (501 x 709)
        /// <para>176 x 250 mm</para>
        /// </summary>
        public static readonly PdfPageSize B5 = new PdfPageSize(501, 709);

        /// <summary>
        /// ARCH E page size (36 x 48)
        /// </summary>
        public static readonly PdfPageSize ArchE = new PdfPageSize(2592, 3456);

        /// <summary>
        /// ARCH D page size (24 x 36)
        /// </summary>
        public static readonly PdfPageSize ArchD = new PdfPageSize(1728, 2592);

        /// <summary>
        /// ARCH C page size (18 x 24)
        /// </summary>
        public static readonly PdfPageSize ArchC = new PdfPageSize(1296, 1728);

        /// <summary>
        /// ARCH B page size (12 x 18)
        /// </summary>
        public static readonly PdfPageSize ArchB = new PdfPageSize(864, 1296);

        /// <summary>
        /// ARCH A page size (9 x 12)
        /// </summary>
        public static readonly PdfPageSize ArchA = new PdfPageSize(648, 864);

        /// <summary>
        /// US Foolscap page size (8.5 x 13)
        /// </summary>
        public static readonly PdfPageSize Flsa = new PdfPageSize(612, 936);

        /// <summary>
        /// US Letter page size (8.5 x 11)
        /// <para>Most commonly used page size in the United States</para>
        /// </summary>
        public static readonly PdfPageSize Letter = new PdfPageSize(612, 792);

        /// <summary>
        /// US Note page size (7.5 x 10)
        /// </summary>
        public static readonly PdfPageSize Note = new PdfPageSize(540, 720);

        /// <summary>
        /// US Legal page size (8.5 x 14)
        /// </summary>
        public static readonly PdfPageSize Legal = new PdfPageSize(612, 1008);

        /// <summary>
        /// US Half Letter page size (5.5 x 8.5)
        /// </summary>
        public static readonly PdfPageSize HalfLetter = new PdfPageSize(396, 612);

        /// <summary>
        /// US Letter 11x17 page size
        /// </summary>
        public static readonly PdfPageSize Letter11x17 = new PdfPageSize(792, 1224);

        /// <summary>
        /// US Ledger (Letter 11x17 landscape) page size
        /// </summary>
        public static readonly PdfPageSize Ledger = new PdfPageSize(1224, 792);

    }
}
