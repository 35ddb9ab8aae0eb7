using System.Drawing;

namespace LanriVia
{
internal class CanvasBand
{
	
	// Constructors
	public CanvasBand(int index, RectangleF bounds, int order, ElementWalker owner)
	{
		this.index = index;
		this.bounds = bounds;
		this.order = order;
		this.owner = owner;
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


	public int Order()
	{
		return this.order ;
	}


	public ElementWalker Owner()
	{
		return this.owner ;
	}



	// Instance Fields
	private ElementWalker owner;

	private RectangleF bounds = RectangleF.Empty;

	private int index = -1;

	private int order = -1;
}
}
