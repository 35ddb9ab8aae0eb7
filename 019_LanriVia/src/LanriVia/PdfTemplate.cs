using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// A pattern drawn from a canvas; RepeatingPageCanvas and ElementProxy implement it.
	/// </summary>
	internal interface PdfTemplate
	{
		CanvasContent PageRenderer { get; }

		PointF Location { get; set; }
	}
}
