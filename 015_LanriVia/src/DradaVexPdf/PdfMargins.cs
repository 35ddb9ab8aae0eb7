/*
 * Holds four margin values, one per page side. All three constructors end up assigning the same
 * four fields, and the properties read and write those fields with no validation.
 */
namespace DradaVexPdf
{
	/// <summary>
	/// Stores size values for the margins of an exported PDF document.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfMargins
	{
		/// <summary>
		/// Creates a PdfMargins instance and initializes the values to zero.
		/// </summary>
		public PdfMargins()
		{
			// A float field already defaults to zero, so these assignments only make that starting
			// state explicit.
			left = 0;
			right = 0;
			top = 0;
			bottom = 0;
		}

		/// <summary>
		/// Creates a PdfMargins instance and initializes the margins with a common value.
		/// </summary>
		/// <param name="margin">Common value for all margins, in millimeters.</param>
		public PdfMargins(float margin) : this(margin, margin, margin, margin)
		{
		}

		/// <summary>
		/// Creates a PdfMargins instance and initializes the margins with specified values.
		/// </summary>
		/// <param name="leftMargin">Left margin value, in millimeters.</param>
		/// <param name="rightMargin">Right margin value, in millimeters.</param>
		/// <param name="topMargin">Top margin value, in millimeters.</param>
		/// <param name="bottomMargin">Bottom margin value, in millimeters.</param>
		public PdfMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
		{
			// The parameter order is left, right, top, bottom, not the top, right, bottom, left
			// order of CSS shorthand. So new PdfMargins(5, 10, 0, 0) gives 5 on the left and 10 on
			// the right. The single-value constructor chains here, so new PdfMargins(10) sets all
			// four sides to 10.
			this.left = leftMargin;
			this.right = rightMargin;
			this.top = topMargin;
			this.bottom = bottomMargin;
		}

		/// <summary>
		/// Gets or sets the left margin, in millimeters.
		/// </summary>
		public float Left
		{
			get { return left; }
			// Any float is accepted, including negative values, NaN and values wider than the
			// page.
			set { left = value; }
		}
		float left;

		/// <summary>
		/// Gets or sets the right margin, in millimeters.
		/// </summary>
		public float Right
		{
			get { return right; }
			set { right = value; }
		}
		float right;

		/// <summary>
		/// Gets or sets the top margin, in millimeters.
		/// </summary>
		public float Top
		{
			get { return top; }
			set { top = value; }
		}
		float top;

		/// <summary>
		/// Gets or sets the bottom margin, in millimeters.
		/// </summary>
		public float Bottom
		{
			get { return bottom; }
			set { bottom = value; }
		}
		float bottom;
	}
}
