using System.Drawing;

namespace DradaVexPdf
{
	public class PdfCircle : PdfEllipse
	{
		public PdfCircle() : base()
		{
		}

		public PdfCircle(PointF center, float radius) : 
			base(center, radius, radius)
		{
		}

		/// <summary>
		/// Circle radius
		/// </summary>
		public float Radius
		{
			get
			{
				return XRadius;
			}

			set
			{
				XRadius = value;
				YRadius = value;
			}
		}
	}
}
