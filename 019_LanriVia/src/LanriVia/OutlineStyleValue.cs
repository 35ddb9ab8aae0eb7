using System;

namespace LanriVia
{
	/// <summary>Style of an outline title, the /F entry of the outline item.</summary>
	[Flags]
	internal enum OutlineStyleValue
	{
		Normal = 0,
		Italic = 1,
		Bold = 2
	}
}
