using System.Drawing;

namespace LanriVia
{
	internal class TopAnchoredShape : LineItem
	{
		public TopAnchoredShape(RectangleF rect, bool enabled)
		{
			this.top = rect.Top;
			this.rect = rect;
			this.enabled = enabled;
		}

		public float Top
		{
			get
			{
				return this.top;
			}
			set
			{
				this.top = value;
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
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		private float top;

		private RectangleF rect;

		private bool enabled;
	}
}
