using System.Collections;
using System.Drawing;

namespace LanriVia
{
internal class CanvasItem
{
	
	// Constructors
	public CanvasItem(RectangleF bounds, string name, string value, PageTextRun textRun)
	{
		this.bounds = bounds;
		this.name = name;
		
		this.value = value;
		
		this.textRun = textRun;
	}

	// Methods

	public RectangleF Bounds()
	{
		return this.bounds ;
	}


	public ArrayList Children()
	{
		return this.children ;
	}


	public ArrayList Links()
	{
		return this.links ;
	}


	public PageTextRun Text()
	{
		return this.textRun ;
	}



	// Instance Fields
	private ArrayList children = new ArrayList();

	private ArrayList links = new ArrayList();

	private string name;

	private RectangleF bounds = RectangleF.Empty;

	private string value;

	private PageTextRun textRun;
}
}
