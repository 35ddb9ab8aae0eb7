using System.Runtime.InteropServices;
   
using DradaVexPdf;

namespace DradaVexPdf
{
	/// <summary>
	///  Contains the line style settings
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfLineStyle
	{
		float lineWidth = 1;
		PdfLineCapStyle lineCapStyle = PdfLineCapStyle.Default;
		PdfLineJoinStyle lineJoinStyle = PdfLineJoinStyle.Default;
        PdfLineDashPattern lineDashPattern = PdfLineDashPattern.Default;

		/// <summary>
		/// Creates a PdfLineStyle object
		/// </summary>
		public PdfLineStyle()
		{
		}

		/// <summary>
		/// Gets or sets the line width
		/// </summary>
		public float LineWidth
		{
			get { return lineWidth; }
			set {
				lineWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the line cap style
		/// </summary>
		public PdfLineCapStyle LineCapStyle
		{
			get { return lineCapStyle; }
			set {
				lineCapStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the line join style
		/// </summary>
		public PdfLineJoinStyle LineJoinStyle
		{
			get { return lineJoinStyle; }
			set {
				lineJoinStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the line dash pattern
		/// </summary>
        public PdfLineDashPattern LineDashPattern
		{
			get { return lineDashPattern; }
			set {
				lineDashPattern = value;
			}
		}
	}
}
