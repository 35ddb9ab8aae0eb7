using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal class PageLayout
	{
		public RectangleF Margin
		{
			get
			{
				return this.margin;
			}
		}

		public ArrayList Items
		{
			get
			{
				return this.items;
			}
		}

		public ArrayList Columns
		{
			get
			{
				return this.columns;
			}
		}

		public PageLayout2 Header
		{
			get
			{
				return this.header;
			}
		}

		private RectangleF margin;

		private ArrayList items;

		private ArrayList columns;

		private PageLayout2 header;
	}
}
