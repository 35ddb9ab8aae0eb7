using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using DradaVexPdf;

#pragma warning disable 1591

namespace LanriVia
{
	internal class Fragment
	{
		public Fragment(RectangleF bounds, string name, string kind, LayoutRegion element)
		{
			this.bounds = bounds;
			this.name = name;
			this.kind = kind;
			this.element = element;
		}

		public RectangleF Bounds()
		{
			return bounds;
		}

		public ArrayList Children()
		{
			return children;
		}

		public ArrayList Overlays()
		{
			return overlays;
		}

		public LayoutRegion Element()
		{
			return element;
		}

		private string name;

		private RectangleF bounds = RectangleF.Empty;

		private ArrayList children = new ArrayList();

		private ArrayList overlays = new ArrayList();

		private string kind;

		private LayoutRegion element;
	}

	internal class LayoutRegion
	{
		public LayoutRegion(RectangleF bounds, string name)
		{
			this.bounds = bounds;
			this.name = name;
		}

		public RectangleF get_Bounds()
		{
			return bounds;
		}

		public int Order()
		{
			return order;
		}

		public void set_Order(int value)
		{
			order = value;
		}

		public PointF Position()
		{
			return position;
		}

		public void set_Position(PointF value)
		{
			position = value;
		}

		private RectangleF bounds = RectangleF.Empty;

		private int order = -1;

		private PointF position = PointF.Empty;

		private string name;
	}

	internal class RepeatingElementComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is Fragment) || !(y is Fragment))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 16));
			}
			Fragment first = (Fragment)x;
			Fragment second = (Fragment)y;
			RectangleF firstBounds = first.Bounds();
			RectangleF secondBounds = second.Bounds();
			if (firstBounds.Y != secondBounds.Y)
			{
				return Math.Sign(firstBounds.Y - secondBounds.Y);
			}
			if (firstBounds.X != secondBounds.X)
			{
				return Math.Sign(firstBounds.X - secondBounds.X);
			}
			if (firstBounds.Height != secondBounds.Height)
			{
				return Math.Sign(firstBounds.Height - secondBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(firstBounds.Width - secondBounds.Width);
			}
			return first == second ? 0 : -1;
		}
	}

	internal class ElementLayoutComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is LayoutRegion) || !(y is LayoutRegion))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14));
			}
			LayoutRegion first = (LayoutRegion)x;
			LayoutRegion second = (LayoutRegion)y;
			RectangleF firstBounds = first.get_Bounds();
			RectangleF secondBounds = second.get_Bounds();
			if (firstBounds.Y != secondBounds.Y)
			{
				return Math.Sign(firstBounds.Y - secondBounds.Y);
			}
			if (firstBounds.X != secondBounds.X)
			{
				return Math.Sign(firstBounds.X - secondBounds.X);
			}
			return first == second ? 0 : -1;
		}
	}

	internal class ElementFrameComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is ElementFrame) || !(y is ElementFrame))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 0));
			}
			ElementFrame first = (ElementFrame)x;
			ElementFrame second = (ElementFrame)y;
			RectangleF firstBounds = first.Bounds();
			RectangleF secondBounds = second.Bounds();
			if (firstBounds.Y != secondBounds.Y)
			{
				return Math.Sign(firstBounds.Y - secondBounds.Y);
			}
			if (firstBounds.X != secondBounds.X)
			{
				return Math.Sign(firstBounds.X - secondBounds.X);
			}
			if (firstBounds.Height != secondBounds.Height)
			{
				return Math.Sign(-firstBounds.Height + secondBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(-firstBounds.Width + secondBounds.Width);
			}
			return first == second ? 0 : -1;
		}
	}

	internal class ClipState
	{
		public ClipState(CanvasGroup source, uint index)
		{
			Source = source;
			Index = index;
		}

		public CanvasGroup Source;

		public uint Index;
	}
}
