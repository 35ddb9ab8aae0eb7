using System.Drawing;

namespace LanriVia
{
internal class PageTextRun
{
	
	// Constructors
	public PageTextRun(RectangleF bounds, string text)
	{
		this.bounds = bounds;
		
		this.text = text;
	}

	// Methods

	public RectangleF Bounds()
	{
		return this.bounds ;
	}


	public int Index()
	{
		return this.index ;
	}


	public void Index(int value)
	{
		this.index = value;
	}


	public PointF Anchor()
	{
		return this.anchor ;
	}


	public void Anchor(PointF value)
	{
		this.anchor = value;
	}



	// Instance Fields
	private PointF anchor = PointF.Empty;

	private int index = -1;

	private string text;

	private RectangleF bounds = RectangleF.Empty;
}
}
