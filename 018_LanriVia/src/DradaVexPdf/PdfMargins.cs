namespace DradaVexPdf
{

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfMargins
	{
		private float left;

		private float right;

		private float top;

		private float bottom;

		public PdfMargins()
		{
			left = 0f;
			right = 0f;
			top = 0f;
			bottom = 0f;
		}

		public PdfMargins(float margin) : this(margin, margin, margin, margin)
		{
		}

		public PdfMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
		{
			left = leftMargin;
			right = rightMargin;
			top = topMargin;
			bottom = bottomMargin;
		}

		public float Left
		{
			get { return left; }
			set { left = value; }
		}

		public float Right
		{
			get { return right; }
			set { right = value; }
		}

		public float Top
		{
			get { return top; }
			set { top = value; }
		}

		public float Bottom
		{
			get { return bottom; }
			set { bottom = value; }
		}
	}
}
