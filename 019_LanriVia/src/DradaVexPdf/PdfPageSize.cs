using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents the size of the PDF document page
    /// </summary>
    public class PdfPageSize
    {
        private float width;
        private float height;

        #region Well known PDF page sizes

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (2380, 3368)
        /// </summary>
        public static readonly PdfPageSize A0 = new PdfPageSize(2380, 3368);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (1684, 2380)
        /// </summary>
        public static readonly PdfPageSize A1 = new PdfPageSize(1684, 2380);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (1190, 1684)
        /// </summary>
        public static readonly PdfPageSize A2 = new PdfPageSize(1190, 1684);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (842, 1190)
        /// </summary>
        public static readonly PdfPageSize A3 = new PdfPageSize(842, 1190);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (595, 842)
        /// </summary>
        public static readonly PdfPageSize A4 = new PdfPageSize(595, 842);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (421, 595)
        /// </summary>
        public static readonly PdfPageSize A5 = new PdfPageSize(421, 595);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (297, 421)
        /// </summary>
        public static readonly PdfPageSize A6 = new PdfPageSize(297, 421);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (210, 297)
        /// </summary>
        public static readonly PdfPageSize A7 = new PdfPageSize(210, 297);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (148, 210)
        /// </summary>
        public static readonly PdfPageSize A8 = new PdfPageSize(148, 210);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (105, 148)
        /// </summary>
        public static readonly PdfPageSize A9 = new PdfPageSize(105, 148);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (74, 105)
        /// </summary>
        public static readonly PdfPageSize A10 = new PdfPageSize(74, 105);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (2836, 4008)
        /// </summary>
        public static readonly PdfPageSize B0 = new PdfPageSize(2836, 4008);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (2004, 2836)
        /// </summary>
        public static readonly PdfPageSize B1 = new PdfPageSize(2004, 2836);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (1418, 2004)
        /// </summary>
        public static readonly PdfPageSize B2 = new PdfPageSize(1418, 2004);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (1002, 1418)
        /// </summary>
        public static readonly PdfPageSize B3 = new PdfPageSize(1002, 1418);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (709, 1002)
        /// </summary>
        public static readonly PdfPageSize B4 = new PdfPageSize(709, 1002);

        /// <summary>
        /// Standard fixed-size defined in ISO 216 standard (501, 709)
        /// </summary>
        public static readonly PdfPageSize B5 = new PdfPageSize(501, 709);

        /// <summary>
        /// Arch E (2592, 3456)
        /// </summary>
        public static readonly PdfPageSize ArchE = new PdfPageSize(2592, 3456);

        /// <summary>
        /// Arch D (1728, 2592)
        /// </summary>
        public static readonly PdfPageSize ArchD = new PdfPageSize(1728, 2592);

        /// <summary>
        /// Arch C (1296, 1728)
        /// </summary>
        public static readonly PdfPageSize ArchC = new PdfPageSize(1296, 1728);

        /// <summary>
        /// Arch B (864, 1296)
        /// </summary>
        public static readonly PdfPageSize ArchB = new PdfPageSize(864, 1296);

        /// <summary>
        /// Arch A (648, 864)
        /// </summary>
        public static readonly PdfPageSize ArchA = new PdfPageSize(648, 864);

        /// <summary>
        /// North American fixed-size (US Foolscap) (612, 936)
        /// </summary>
        public static readonly PdfPageSize Flsa = new PdfPageSize(612, 936);

        /// <summary>
        /// North American fixed-size (US Letter) (612, 792)
        /// </summary>
        public static readonly PdfPageSize Letter = new PdfPageSize(612, 792);

        /// <summary>
        /// North American fixed-size (US Note) (540, 720)
        /// </summary>
        public static readonly PdfPageSize Note = new PdfPageSize(540, 720);

        /// <summary>
        /// North American fixed-size (US Legal) (612, 1008)
        /// </summary>
        public static readonly PdfPageSize Legal = new PdfPageSize(612, 1008);

        /// <summary>
        /// North American fixed-size (US Half Letter) (396, 612)
        /// </summary>
        public static readonly PdfPageSize HalfLetter = new PdfPageSize(396, 612);

        /// <summary>
        /// North American fixed-size (US Letter 11 x 17 Inches) (792, 1224)
        /// </summary>
        public static readonly PdfPageSize Letter11x17 = new PdfPageSize(792, 1224);

        /// <summary>
        /// North American fixed-size (US Ledger Inches) (1224, 792)
        /// </summary>
        public static readonly PdfPageSize Ledger = new PdfPageSize(1224, 792);
        #endregion


        /// <summary>
        /// PDF Page size constructor
        /// </summary>
        public PdfPageSize()
        {
            width = A4.Width;
            height = A4.Height;
        }

        /// <summary>
        /// PDF Page size constructor
        /// </summary>
        /// <param name="width">The width measured in PDF points. One PDF point is 1/72 of inch.</param>
        /// <param name="height">The height measured in PDF points. One PDF point is 1/72 of inch.</param>
        public PdfPageSize(float width, float height)        
        {
            this.width = width;
            this.height = height;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the width in PDF points. One PDF point is 1/72 of inch.
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Gets or sets the height in PDF points. One PDF point is 1/72 of inch.
        /// </summary>
        public float Height
        {
            get { return height; }
            set { height = value; }
        }        
        # endregion              
    }
}
