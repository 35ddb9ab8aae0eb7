using System.Drawing;

namespace LanriVia
{
internal class PageFragment
{
	
	// Constructors
	public PageFragment(uint order, RectangleF bounds, string text)
	{
		
		this.bounds = bounds;
		
		this.order = order;
		this.text = text;
	}

	// Methods

	public uint Order()
	{
		return this.order ;
	}


	public string Text()
	{
		return this.text ;
	}


	public RectangleF Bounds()
	{
		return this.bounds ;
	}



	// Instance Fields
	private string text;

	private RectangleF bounds;

	private uint order;
}
}
