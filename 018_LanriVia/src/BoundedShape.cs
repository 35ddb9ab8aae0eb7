using System.Drawing;

namespace LanriVia
{
	internal class BoundedShape : LineItem
	{
		public BoundedShape(RectangleF rect)
		{
			this.rect = rect;
		}

		public float Y
		{
			get
			{
				return this.rect.Y;
			}
			set
			{
				this.rect.Y = value;
			}
		}

		public float Height
		{
			get
			{
				return this.rect.Height;
			}
			set
			{
				this.rect.Height = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		private RectangleF rect;
	}
}
