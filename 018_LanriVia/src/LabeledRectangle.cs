using System.Drawing;

namespace LanriVia
{
	internal class LabeledRectangle : LineItem
	{
		public LabeledRectangle(RectangleF rect, string label)
		{
			this.rect = rect;
			this.label = label;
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
				return false;
			}
			set
			{
			}
		}

		private RectangleF rect;

		private string label;
	}
}
