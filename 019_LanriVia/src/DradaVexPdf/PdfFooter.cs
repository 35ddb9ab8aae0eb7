using System.Drawing;
using LanriVia;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
namespace DradaVexPdf
{
	public class PdfFooter
	{
		private bool enabled;
		
		private Color backgroundColor = Color.Empty;
		
		private float height = 50f;
		
		private int firstPageIndex;
		
		private int adjustPageCount;
		
		internal ArrayList LayoutItems = new ArrayList();
		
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
		
		public Color BackgroundColor
		{
			get
			{
				return this.backgroundColor;
			}
			set
			{
				this.backgroundColor = value;
			}
		}
		
		public float Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}
		
		public int FirstPageNumber
		{
			get
			{
				return this.firstPageIndex + 1;
			}
			set
			{
				this.firstPageIndex = value - 1;
			}
		}
		
		public int AdjustPageCount
		{
			get
			{
				return this.adjustPageCount;
			}
			set
			{
				this.adjustPageCount = value;
			}
		}
		
		public void Layout(PdfObject pdfObject)
		{
			this.LayoutItems.Add(pdfObject);
		}
	}
}
