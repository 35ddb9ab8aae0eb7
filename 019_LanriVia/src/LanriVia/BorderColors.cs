using System;
using System.Drawing;
namespace LanriVia
{
	/// <summary>
	/// Holds the colors of the four sides of a border.
	/// </summary>
	internal sealed class BorderColors : ICloneable
	{
		//left, top, right, bottom border colors
		private Color left;
		private Color top;
		private Color right;
		private Color bottom;

		public Color Left()
		{
			return left;
		}

		public Color Top()
		{
			return top;
		}

		public Color Right()
		{
			return right;
		}

		public Color Bottom()
		{
			return bottom;
		}

		public bool AreAllSame()
		{
			if (left != bottom || left != top)
			{
				return false;
			}

			return left == right;
		}

		public static BorderColors CreateEmpty()
		{
			return new BorderColors(Color.Empty);
		}

		public BorderColors(Color color)
		{
			left = color;
			bottom = color;
			top = color;
			right = color;
		}

		public object Clone()
		{
			return (BorderColors)this.MemberwiseClone();
		}

	}

}
