namespace LanriVia
{
	internal class TransformMatrix
	{
		private System.Drawing.Drawing2D.Matrix matrix;

		private float offsetX;

		private float offsetY;

		private float scaleX = 1f;

		private float scaleY = 1f;

		private float rotation;

		private float skewX;

		private float skewY;

		public float OffsetX()
		{
			return offsetX;
		}

		public float OffsetY()
		{
			return offsetY;
		}

		public float ScaleX()
		{
			return scaleX;
		}

		public float ScaleY()
		{
			return scaleY;
		}

		public float Rotation()
		{
			return rotation;
		}

		public float SkewX()
		{
			return skewX;
		}

		public float SkewY()
		{
			return skewY;
		}

		protected internal System.Drawing.Drawing2D.Matrix CurrentMatrix()
		{
			return matrix;
		}

		protected internal void SetCurrentMatrix(System.Drawing.Drawing2D.Matrix value)
		{
			matrix = value;
		}

		public TransformMatrix()
		{
			matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f, 0f);
		}

		public void Translate(float x, float y)
		{
			System.Drawing.Drawing2D.Matrix translation = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, x, y);
			matrix.Multiply(translation);
			offsetX += x;
			offsetY += y;
		}

		public void Translate(System.Drawing.SizeF size)
		{
			Translate(size.Width, size.Height);
		}

		public void Scale(float x, float y)
		{
			System.Drawing.Drawing2D.Matrix scaling = new System.Drawing.Drawing2D.Matrix(x, 0f, 0f, y, 0f, 0f);
			matrix.Multiply(scaling);
			scaleX *= x;
			scaleY *= y;
		}

		public void Scale(System.Drawing.SizeF size)
		{
			Scale(size.Width, size.Height);
		}

		public void Rotate(float angle)
		{
			double radians = ToRadians(angle);
			float cos = (float)System.Math.Cos(radians);
			float sin = (float)System.Math.Sin(radians);
			System.Drawing.Drawing2D.Matrix rotationMatrix = new System.Drawing.Drawing2D.Matrix(cos, sin, 0f - sin, cos, 0f, 0f);
			matrix.Multiply(rotationMatrix);
			rotation += angle;
		}

		public void Skew(float angleX, float angleY)
		{
			float tanX = (float)System.Math.Tan(ToRadians(angleX));
			float tanY = (float)System.Math.Tan(ToRadians(angleY));
			System.Drawing.Drawing2D.Matrix skewMatrix = new System.Drawing.Drawing2D.Matrix(1f, tanX, tanY, 1f, 0f, 0f);
			matrix.Multiply(skewMatrix);
			skewX += angleX;
			skewY += angleY;
		}

		public void Skew(System.Drawing.SizeF size)
		{
			Skew(size.Width, size.Height);
		}

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			char separator = ' ';
			float[] elements = matrix.Elements;
			for (int i = 0; i < elements.Length; i++)
			{
				stringBuilder.Append(elements[i].ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), System.Globalization.CultureInfo.InvariantCulture));
				stringBuilder.Append(separator);
			}
			return stringBuilder.ToString();
		}

		public static double ToRadians(float degrees)
		{
			return 0.017453292519943295 * (double)degrees;
		}
	}
}
