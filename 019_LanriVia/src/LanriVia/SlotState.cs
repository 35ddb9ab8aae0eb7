namespace LanriVia
{
internal class SlotState
{
	
	// Constructors
	public SlotState(bool isLocked, int order, ElementWalker owner)
	{
		this.isLocked = isLocked;
		this.order = order;
		this.owner = owner;
	}

	// Methods

	public bool IsVisible()
	{
		return this.isVisible ;
	}


	public void IsVisible(bool value)
	{
		this.isVisible = value;
	}


	public int Order()
	{
		return this.order ;
	}


	public bool IsLocked()
	{
		return this.isLocked ;
	}


	public ElementWalker Owner()
	{
		return this.owner ;
	}



	// Instance Fields
	private bool isVisible;

	private bool isLocked;

	private int order = -1;

	private ElementWalker owner;
}
}
