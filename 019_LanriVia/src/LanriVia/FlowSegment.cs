using System.Drawing;

namespace LanriVia
{
	/// <summary>A piece of content placed on a page; pieces are ordered top to bottom, then by their horizontal place</summary>
	internal abstract class FlowSegment
	{
		private RectangleF bounds;

		private bool flag;

		protected FlowSegment(RectangleF bounds, bool flag)
		{
			this.bounds = bounds;
			this.flag = flag;
		}

		public RectangleF Bounds()
		{
			return bounds;
		}

		public bool Flag()
		{
			return flag;
		}

		public float PrimaryOrder()
		{
			return bounds.Top;
		}

		public float SecondaryOrder()
		{
			return bounds.Left;
		}
	}

	/// <summary>A page break mark with its position and side</summary>
	internal class TabSegment : FlowSegment
	{
		private float value;

		private Side style;

		public TabSegment(float value, Side style, RectangleF bounds, bool flag)
			: base(bounds, flag)
		{
			this.value = value;
			this.style = style;
		}

		public float Value()
		{
			return value;
		}

		public Side Style()
		{
			return style;
		}
	}
}
