using DradaVexPdf;
using System;
using System.Drawing;

namespace LanriVia
{
	internal class PageRegion : PdfDictionary
	{
		private ContentBuffer items;
		private ContentBuffer container;
		private TextAttribute attribute;
		private string name;
		private int verticalLine;
		private int horizontalLine;
		private int stamp;
		private int signature;
		private int marginBottom;
		private int size;
		private int spacing;
		private int width;
		private int height;
		private int marginLeft;
		private int marginTop;
		private Rectangle bounds;
		private int depth;
		private bool useWrapper;
		public void SetUseWrapper(bool value)
		{
			this.useWrapper = value;
		}
		public TextAttribute GetAttribute()
		{
			return attribute;
		}
		public void SetAttribute(TextAttribute value)
		{
			if (attribute != value)
			{
				attribute = value;
			}
		}
		public string GetName()
		{
			return name;
		}
		public void SetName(string value)
		{
			if (name != value)
			{
				name = value;
			}
		}
		public int GetVerticalLine()
		{
			return verticalLine;
		}
		public void SetVerticalLine(int value)
		{
			if (verticalLine != value)
			{
				verticalLine = value;
			}
		}
		public int GetHorizontalLine()
		{
			return horizontalLine;
		}
		public void SetHorizontalLine(int value)
		{
			if (horizontalLine != value)
			{
				horizontalLine = value;
			}
		}
		public int GetStamp()
		{
			return stamp;
		}
		public void AddItem(int value)
		{
			if (stamp != value)
			{
				stamp = value;
			}
		}
		public int GetSignature()
		{
			return signature;
		}
		public void SetSignature(int value)
		{
			if (signature != value)
			{
				signature = value;
			}
		}
		public int GetMarginBottom()
		{
			return marginBottom;
		}
		public void SetMarginBottom(int value)
		{
			if (marginBottom != value)
			{
				marginBottom = value;
			}
		}

		public int GetSize()
		{
			return size;
		}
		public void SetSize(int value)
		{
			if (value < 0)
			{
				throw new Exception("The font size cannot be negative.");
			}
			if (size != value)
			{
				size = value;
			}
		}

		public int Spacing()
		{
			return spacing;
		}
		public void SetSpacing(int value)
		{
			if (value < 0)
			{
				throw new Exception("The font size cannot be negative.");
			}
			if (spacing != value)
			{
				spacing = value;
			}
		}
		public int Width()
		{
			return width;
		}
		public void SetWidth(int value)
		{
			if (width != value)
			{
				width = value;
			}
		}
		public int Height()
		{
			return height;
		}
		public void SetHeight(int value)
		{
			if (height != value)
			{
				height = value;
			}
		}
		public int MarginLeft()
		{
			return marginLeft;
		}
		public void SetMarginLeft(int value)
		{
			if (marginLeft != value)
			{
				marginLeft = value;
			}
		}
		public int MarginTop()
		{
			return marginTop;
		}
		public void SetMarginTop(int value)
		{
			if (marginTop != value)
			{
				marginTop = value;
			}
		}
		public int Depth()
		{
			return depth;
		}
		public void SetDepth(int value)
		{
			if (depth != value)
			{
				depth = value;
			}
		}
		protected internal Rectangle Bounds()
		{
			return bounds;
		}
		protected internal void SetBounds(Rectangle value)
		{
			if (bounds != value)
			{
				bounds = value;
			}
		}
		protected internal ContentBuffer Items()
		{
			return items;
		}
		protected internal void SetItems(ContentBuffer value)
		{
			if (items != value)
			{
				items = value;
			}
		}
		protected internal ContentBuffer Container()
		{
			return container;
		}
		protected internal void SetContainer(ContentBuffer value)
		{
			if (container != value)
			{
				container = value;
			}
		}
		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception("There is no Document assigned to this Page.");
			}
			this.BuildContent();
			base.Serialize(writer);
		}
		public PageRegion()
		{
		}
		internal PageRegion(string name, int depth, Rectangle bounds, int[] values)
		{
			if (name == null || name == string.Empty)
			{
				throw new Exception("The name cannot be null or empty.");
			}
			if (values.Length < 11)
			{
				throw new Exception("The numbers array must have at least 11 elements.");
			}
			this.name = name;
			this.depth = depth;
			this.bounds = bounds;
			width = values[0];
			marginBottom = values[1];
			signature = values[2];
			stamp = values[3];
			spacing = values[4];
			size = values[5];
			marginLeft = values[6];
			height = values[7];
			verticalLine = values[8];
			horizontalLine = values[9];
			marginTop = values[10];
		}
		protected void BuildContent()
		{
			this.AddPageNumber();
			this.AddPageCount();
			this.AddDate();
			this.AddBounds();
			this.AddTextBlock();
			this.AddFileName();
			this.AddWatermark();
			this.AddRuler();
			this.AddTime();
			this.AddMarginTop();
			this.AddMarginBottom();
			this.AddSignature();
			this.AddStamp();
			this.AddHorizontalLine();
			this.AddVerticalLine();
			this.AddLogo();
			this.AddPanel();
			if (this.Owner == ColorMode.Hidden)
			{
				this.AddHeader();
			}
		}

		protected void AddPageNumber()
		{
			TextValue textValue = new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), textValue);
		}
		protected void AddPageCount()
		{
			TextValue textValue = new TextValue(this.GetName());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), textValue);
		}
		protected void AddDate()
		{
			LongItem longItem = new LongItem(this.Depth());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), longItem);
		}
		protected void AddBounds()
		{
			CanvasBox canvasBox = new CanvasBox(this.Bounds());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), canvasBox);
		}
		protected void AddTextBlock()
		{
			if (!this.ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
			{
				LongItem longItem = new LongItem((long)this.MarginTop());
				this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), longItem);
			}
		}
		protected void AddFileName()
		{
			LongItem longItem = new LongItem((long)this.MarginLeft());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8), longItem);
		}
		protected void AddWatermark()
		{
			LongItem longItem = new LongItem((long)this.Height());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), longItem);
		}
		protected void AddRuler()
		{
			LongItem longItem = new LongItem((long)this.Width());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), longItem);
		}
		protected void AddTime()
		{
			LongItem longItem = new LongItem((long)this.Spacing());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), longItem);
		}
		protected void AddMarginTop()
		{
			LongItem longItem = new LongItem((long)this.GetSize());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), longItem);
		}
		protected void AddMarginBottom()
		{
			LongItem longItem = new LongItem((long)this.GetMarginBottom());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), longItem);
		}
		protected void AddSignature()
		{
			LongItem longItem = new LongItem((long)this.GetSignature());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), longItem);
		}
		protected void AddStamp()
		{
			LongItem longItem = new LongItem((long)this.GetStamp());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), longItem);
		}
		protected void AddHorizontalLine()
		{
			LongItem longItem = new LongItem((long)this.GetHorizontalLine());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), longItem);
		}
		protected void AddVerticalLine()
		{
			LongItem longItem = new LongItem((long)this.GetVerticalLine());
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), longItem);
		}
		protected void AddLogo()
		{
			if (this.GetAttribute() != null)
			{
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), this.GetAttribute());
			}
		}
		protected void AddPanel()
		{
			if (this.Items() != null)
			{
				if (this.useWrapper)
				{
					this.Items().Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), this.MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)));
				}
				PageWrapper pageWrapper = new PageWrapper(this.Items());
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), pageWrapper);
			}
		}
		protected void AddHeader()
		{
			if (this.Container() != null)
			{
				PageWrapper pageWrapper = new PageWrapper(this.Container());
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), pageWrapper);
			}
		}
	}
}
