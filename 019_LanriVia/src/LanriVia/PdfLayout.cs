using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Areas of a converted HTML document the page breaks keep whole: the blocks of text and the repeated table areas.
	/// </summary>
	internal class PdfLayout
	{
		private List<FlowItem> flowItems = new List<FlowItem>();

		private List<Cell2> repeatedAreas = new List<Cell2>();

		public List<FlowItem> GetFlowItems()
		{
			return this.flowItems;
		}

		public List<Cell2> GetRepeatedAreas()
		{
			return this.repeatedAreas;
		}
	}

	/// <summary>
	/// A block of the converted document.
	/// </summary>
	internal class FlowItem
	{
		private RectangleF region;

		public FlowItem(RectangleF region)
		{
			this.region = region;
		}

		public RectangleF GetRegion()
		{
			return this.region;
		}
	}

	/// <summary>
	/// A repeated table area (header or footer rows) of the converted document.
	/// </summary>
	internal class Cell2
	{
		private RectangleF region;

		public Cell2(RectangleF region)
		{
			this.region = region;
		}

		public RectangleF GetRegion()
		{
			return this.region;
		}
	}
}
