using System.Drawing;

using LanriVia;

namespace DradaVexPdf
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfColor
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the alpha component, from 0 to 255
        /// </summary>
        public byte Alpha
        {
            get { return colorValue.Alpha(); }
            set { colorValue.SetAlpha(value); }
        }

        /// <summary>
        /// Gets or sets the red component, from 0 to 255
        /// </summary>
        public byte Red
        {
            get { return colorValue.Red(); }
            set { colorValue.SetRed(value); }
        }

        /// <summary>
        /// Gets or sets the green component, from 0 to 255
        /// </summary>
        public byte Green
        {
            get { return colorValue.Green(); }
            set { colorValue.SetGreen(value); }
        }

        /// <summary>
        /// Gets or sets the blue component, from 0 to 255
        /// </summary>
        public byte Blue
        {
            get { return colorValue.Blue(); }
            set { colorValue.SetBlue(value); }
        }

        /// <summary>
        /// Gets or sets the cyan color component, from 0 to 100%
        /// </summary>
        public float Cyan
        {
            get { return colorValue.Cyan(); }
            set { colorValue.SetCyan(value); }
        }

        /// <summary>
        /// Gets or sets the magenta color component, from 0 to 100%
        /// </summary>
        public float Magenta
        {
            get { return colorValue.Magenta(); }
            set { colorValue.SetMagenta(value); }
        }

        /// <summary>
        /// Gets or sets the yellow color component, from 0 to 100%
        /// </summary>
        public float Yellow
        {
            get { return colorValue.Yellow(); }
            set { colorValue.SetYellow(value); }
        }

        /// <summary>
        /// Gets or sets the black (key) color component, from 0 to 100%
        /// </summary>
        public float Black
        {
            get { return colorValue.Black(); }
            set { colorValue.SetBlack(value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default black color
        /// </summary>
        public PdfColor()
        {
            const int messageKey = 13; try
            {
                colorValue = new PdfColor2(0, 0, 0);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        /// <summary>
        /// Creates a PdfColor based on a Color structure
        /// </summary>
        /// <param name="color">The Color structure</param>
        public PdfColor(Color color)
        {
            const int messageKey = 9; try
            {
                colorValue = new PdfColor2(color);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        /// <summary>
        /// Creates a PdfColor based on RGB color components
        /// </summary>
        /// <param name="red">Red component, from 0 to 255</param>
        /// <param name="green">Green component, from 0 to 255</param>
        /// <param name="blue">Blue component, from 0 to 255</param>
        public PdfColor(byte red, byte green, byte blue)
        {
            const int messageKey = 1; try
            {
                this.colorValue = new PdfColor2(red, green, blue);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        /// <summary>
        /// Creates a PdfColor based on color components including alpha component
        /// </summary>
        /// <param name="alpha">Alpha component, from 0 to 255</param>
        /// <param name="red">Red component, from 0 to 255</param>
        /// <param name="green">Green component, from 0 to 255</param>
        /// <param name="blue">Blue component, from 0 to 255</param>
        public PdfColor(byte alpha, byte red, byte green, byte blue)
        {
            const int messageKey = 1; try
            {
                this.colorValue = new PdfColor2(alpha, red, green, blue);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        /// <summary>
        /// Creates a PdfColor based on CMYK color components
        /// </summary>
        /// <param name="cyan">Cyan component, from 0 to 100%</param>
        /// <param name="magenta">Magenta component, from 0 to 100%</param>
        /// <param name="yellow">Yellow component, from 0 to 100%</param>
        /// <param name="black">Black (key) component, from 0 to 100%</param>
        public PdfColor(float cyan, float magenta, float yellow, float black)
        {
            const int messageKey = 18; try
            {
                colorValue = new PdfColor2(cyan, magenta, yellow, black);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        #endregion

        #region Operator overrides

        /// <summary>
        /// Gets the PdfColor equivalent to the specified Color structure
        /// </summary>
        /// <param name="color">The Color structure</param>
        /// <returns></returns>
        public static implicit operator PdfColor(System.Drawing.Color color)
        {
            return new PdfColor(color);
        }

        /// <summary>
        /// Gets the Color structure equivalent to the specified PdfColor
        /// </summary>
        /// <param name="pdfColor">The PdfColor</param>
        /// <returns></returns>
        public static implicit operator Color(PdfColor pdfColor)
        {
            const int messageKey = 14; try
            {
                Color color = PdfColor2.ToColor(pdfColor.colorValue);
                return color;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }
        }

        #endregion

        #region Internal properties and constructor

        internal PdfColor2 colorValue;

        internal PdfColor(PdfColor2 newColor)
        {
            colorValue = newColor;
        }

        #endregion

    }
}
