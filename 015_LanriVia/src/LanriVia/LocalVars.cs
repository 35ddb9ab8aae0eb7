using System;
using System.Collections;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class RepeatingBlock
	{
		private RectangleF bounds;

		private ArrayList rows;

		private ArrayList columns;

		private string name;

		private string description;

		private CanvasItem2 element;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="blockBounds">block bounds rectangle</param>
		public RepeatingBlock(RectangleF blockBounds, string blockName, string blockDescription, CanvasItem2 blockElement)
		{
			bounds = RectangleF.Empty;
			rows = new ArrayList();
			columns = new ArrayList();
			bounds = blockBounds;
			name = blockName;
			description = blockDescription;
			element = blockElement;
		}

		/// <summary>
		/// Gets the block bounds rectangle
		/// </summary>
		public RectangleF Bounds()
		{
			return bounds;
		}

		/// <summary>
		/// Gets the array of rows
		/// </summary>
		public ArrayList Rows()
		{
			return rows;
		}

		/// <summary>
		/// Gets the array of columns
		/// </summary>
		public ArrayList Columns()
		{
			return columns;
		}

		/// <summary>
		/// Gets the element of the block
		/// </summary>
		public CanvasItem2 Element()
		{
			return element;
		}
	}
	/// <summary>
	/// Item with bounds, index and position
	/// </summary>
	internal class CanvasItem2
	{
		private RectangleF bounds;

		private int index;

		private PointF position;

		private string name;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="itemBounds">item bounds rectangle</param>
		public CanvasItem2(RectangleF itemBounds, string itemName)
		{
			bounds = RectangleF.Empty;
			index = -1;
			position = PointF.Empty;
			bounds = itemBounds;
			name = itemName;
		}

		/// <summary>
		/// Gets the item bounds rectangle
		/// </summary>
		public RectangleF Bounds()
		{
			return bounds;
		}

		/// <summary>
		/// Gets the item index
		/// </summary>
		public int Index()
		{
			return index;
		}

		/// <summary>
		/// Sets the item index
		/// </summary>
		public void SetIndex(int value)
		{
			index = value;
		}

		/// <summary>
		/// Gets the item position
		/// </summary>
		public PointF Position()
		{
			return position;
		}

		/// <summary>
		/// Sets the item position
		/// </summary>
		public void SetPosition(PointF value)
		{
			position = value;
		}
	}
	/// <summary>
	/// Implements IComparer to sort blocks by rectangle
	/// </summary>
	internal class RepeatingBlockComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int num = 12;
			if (!(x is RepeatingBlock) || !(y is RepeatingBlock))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num));
			}
			RepeatingBlock first = (RepeatingBlock)x;
			RepeatingBlock second = (RepeatingBlock)y;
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
	/// <summary>
	/// Implements IComparer to sort items by position, vertically first and then horizontally
	/// </summary>
	internal class CanvasItemComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int num = 13;
			if (!(x is CanvasItem2) || !(y is CanvasItem2))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num));
			}
			CanvasItem2 first = (CanvasItem2)x;
			CanvasItem2 second = (CanvasItem2)y;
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
			return first == second ? 0 : -1;
		}
	}
	/// <summary>
	/// Page region with a page number, a title and bounds
	/// </summary>
	internal class PageRegion2
	{
		private uint pageNumber;

		private RectangleF bounds;

		private string title;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageRegion2(uint regionPageNumber, RectangleF regionBounds, string regionTitle)
		{
			pageNumber = regionPageNumber;
			bounds = regionBounds;
			title = regionTitle;
		}

		/// <summary>
		/// Gets the page number
		/// </summary>
		public uint PageNumber()
		{
			return pageNumber;
		}

		/// <summary>
		/// Gets the title
		/// </summary>
		public string Title()
		{
			return title;
		}

		/// <summary>
		/// Gets the bounds rectangle
		/// </summary>
		public RectangleF Bounds()
		{
			return bounds;
		}
	}
	/// <summary>
	/// Implements IComparer to sort page regions by position and then by decreasing size
	/// </summary>
	internal class PageRegionComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int num = 14;
			if (!(x is PageRegion2) || !(y is PageRegion2))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num));
			}
			PageRegion2 first = (PageRegion2)x;
			PageRegion2 second = (PageRegion2)y;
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
				return Math.Sign(0f - firstBounds.Height + secondBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(0f - firstBounds.Width + secondBounds.Width);
			}
			return first == second ? 0 : -1;
		}
	}
	internal class PageEntry
	{
		public CanvasOwner Page;

		public uint Number;

		public PageEntry(CanvasOwner page, uint number)
		{
			Page = page;
			Number = number;
		}
	}
	/// <summary>
	/// Text with its bounding rectangle
	/// </summary>
	internal class LabelBox
	{
		private RectangleF bounds;

		private string text;

		/// <summary>
		/// Constructor
		/// </summary>
		public LabelBox(RectangleF labelBounds, string labelText)
		{
			bounds = labelBounds;
			text = (labelText != null) ? labelText.Trim() : labelText;
		}

		/// <summary>
		/// Gets the text
		/// </summary>
		public string Text()
		{
			return text;
		}

		/// <summary>
		/// Gets the bounding rectangle
		/// </summary>
		public RectangleF Bounds()
		{
			return bounds;
		}
	}
}
