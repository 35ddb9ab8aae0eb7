namespace LanriVia
{
	/// <summary>State bits of a form field or a repeated element</summary>
	[System.Flags]
	internal enum ElementFlags
	{
		None = 0,
		Visible = 0x1,
		Locked = 0x2,
		NoPrint = 0x4,
		Hidden = 0x8,
		Collapsed = 0x10,
		Fitted = 0x20,
		Stretchable = 0x40,
		Wrapped = 0x80,
		ShowOnFirstPage = 0x100,
		ShowOnLastPage = 0x200,
		Container = 0x400,
		Group = 0x800,
		Rendered = 0x1000,
		TextContent = 0x2000,
		AvoidElementCut = 0x4000,
		IsRepeatableOnBreakingPage = 0x8000
	}
}
